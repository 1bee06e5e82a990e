/*
 * Holds a single settable string named test.
 */
using System;

namespace pit.Converter
{
    class Drives
    {
        public string test { get; set; }
    }
}
