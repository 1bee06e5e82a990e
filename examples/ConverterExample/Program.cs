using System;

// Example host of the converter (004): converts the menu configuration CSV given as the first
// argument; the four JSON files and any CSVErrors.log/Errors.log are written beside it.
class Program
{
    static int Main(string[] args)
    {
        try
        {
            pit.Converter.DataContractConverterBridge.Run(args[0]);
            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex.Message);
            return 1;
        }
    }
}
