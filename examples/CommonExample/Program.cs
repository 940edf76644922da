using System;
using System.Windows.Forms;
using GARDENOR.Library;

// Calls a few helpers of GARDENOR.Library.Common on the item list given on the command line, then
// shows ErrorMessageUi once; the box closes by itself after five seconds.
class Program
{
    static void Main(string[] args)
    {
        var info = args.Length > 0 ? args[0] : "name=O'Neil;city=Cork;";
        Console.WriteLine("items:        " + info);
        Console.WriteLine("name:         " + Common.GetItem(info, "name"));
        Console.WriteLine("name as SQL:  " + Common.RowItemToSqlString(Common.GetItem(info, "name")));
        Console.WriteLine("city removed: " + Common.DeleteItem(info, "city"));
        Console.WriteLine("today as SQL: " + Common.SqlIsoDate(DateTime.Today));
        var crypted = Common.SimpleCrypt(info);
        Console.WriteLine("crypted back: " + Common.SimpleCrypt(crypted));

        var timer = new Timer { Interval = 5000 };
        timer.Tick += (sender, e) => { timer.Stop(); Application.OpenForms[0].Close(); };
        timer.Start();
        Common.ErrorMessageUi("Example error:", new InvalidOperationException("shown by CommonExample"));
        Console.WriteLine("message box closed");
    }
}
