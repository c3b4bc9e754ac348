/*
 * Runs one dock job from the command line: it reads up to four positional arguments as job, cell
 * number, app and data, with missing ones treated as empty strings. It sends the job name to
 * DockLogInOut, DockProcess or Log, then prints the Result's Title followed by each Detail line.
 */
using System;
using DockWalkLib.com;
using DockWalkLib.data;

namespace DockWalkExample
{
    // Does the web service's part: JOB CellNo app data, then the Result's Title and each Detail on a line.
    class Program
    {
        static int Main(string[] args)
        {
            string job = args.Length > 0 ? args[0] : "";
            string cellNo = args.Length > 1 ? args[1] : "";
            string app = args.Length > 2 ? args[2] : "";
            string data = args.Length > 3 ? args[3] : "";
            Result result;

            switch (job)
            {
                case "Check": result = new DockLogInOut().Check(cellNo, app, data); break;
                case "GetDockSingle": result = new DockProcess().GetDockSingle(cellNo, app, data); break;
                case "SetDockSingle": result = new DockProcess().SetDockSingle(cellNo, app, data); break;
                case "GetDockTrailer": result = new DockProcess().GetDockTrailer(cellNo, app, data); break;
                case "SetDockTrailer": result = new DockProcess().SetDockTrailer(cellNo, app, data); break;
                // GetRefuseReasons takes no cell number, app or data, so the Result is built here
                // and its Title is left as a new Result's default.
                case "GetRefuseReasons":
                    result = new Result();
                    result.Detail.AddRange(new Log().GetRefuseReasons());
                    break;
                // An unknown or missing job name prints the usage text to standard error and exits
                // with 2.
                default:
                    Console.Error.WriteLine("usage: JOB CellNo app data (JOB: Check, GetDockSingle, SetDockSingle, GetDockTrailer, SetDockTrailer, GetRefuseReasons)");
                    return 2;
            }

            Console.WriteLine(result.Title);
            foreach (string detail in result.Detail) Console.WriteLine(detail);
            // Exit code 0 only means a known job ran, so a caller must read the printed Title,
            // such as NG or Error, to know the outcome.
            return 0;
        }
    }
}
