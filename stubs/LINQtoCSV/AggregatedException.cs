// Stand-in for LINQtoCSV's AggregatedException: all row errors of one read of a file, thrown together
// after the last row; the list is kept in Data["InnerExceptionsList"] as List<Exception>.
using System;
using System.Collections.Generic;

namespace LINQtoCSV
{
    public class AggregatedException : Exception
    {
        public AggregatedException(string fileName, List<Exception> exceptions)
            : base(exceptions.Count + " error(s) reading " + fileName + ": " + exceptions[0].Message)
        {
            Data["InnerExceptionsList"] = exceptions;
        }
    }
}
