using System;
using Iris.Pdf.Utilities;

// Prints the URL slug and the URL encoding of the text given on the command line.
class Program
{
    static void Main(string[] args)
    {
        var text = string.Join(" ", args);
        Console.WriteLine("slug:    " + text.ReplaceWhiteSpace('-'));
        Console.WriteLine("encoded: " + text.EncodeUrl());
    }
}
