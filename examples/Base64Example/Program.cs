using System;

// Example host of the base64 library: encodes and decodes the first argument,
// then prints a page link from the next six (sectionID pitId mandant user password function).
class Program
{
    static void Main(string[] args)
    {
        string encoded = base64lib.base64lib.base64encode(args[0]);
        Console.WriteLine("encoded: " + encoded);
        Console.WriteLine("decoded: " + base64lib.base64lib.base64decode(encoded));
        if (args.Length >= 7)
            Console.WriteLine("page link: " + base64lib.base64lib.generateBase64PageLink(args[1], args[2], int.Parse(args[3]), args[4], args[5], args[6]));
    }
}
