/*
 * Shape with a classes string and a list of Drives.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace pit.Converter
{
    class ContractClasses
    {
        public string classes { get; set; }
        public IList<Drives> drives { get; set; }
    }
}
