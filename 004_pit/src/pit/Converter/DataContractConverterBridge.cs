/*
 * Static entry point that builds a DataContractConverter for the given CSV path and runs it,
 * passing every exception on to the caller.
 */
using System;
namespace pit.Converter
{
    public class DataContractConverterBridge
    {
        public static void Run(string menuConfigFile)
        {
            try
            {
                new DataContractConverter(menuConfigFile).Run();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
