/*
 * Parses the single argument as a comma list of DragDropOrientations, ORs the parsed values into
 * one flag set, prints for every enum member whether that set includes it, and then hands the raw
 * argument to a GenericCommand whose callback echoes it. Exit code 2 means a wrong argument count,
 * 1 a list the converter rejected with an ArgumentException, and 0 success.
 */
using System;
using System.Collections.Generic;
using EvdaZa;

namespace EvdaZa.Example
{
    /// <summary>
    /// Parses a comma list of DragDropOrientations, tells which orientations it sets and passes the
    /// text to a GenericCommand.
    /// </summary>
    public static class Program
    {
        public static Int32 Main(String[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: EvdaZa.Example.exe VerticalInsert,VerticalScroll");
                return 2;
            }

            IList<DragDropOrientations> values;
            try
            {
                values = (IList<DragDropOrientations>)new EnumValueListConverter<DragDropOrientations>().ConvertFrom(args[0]);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            // Starts from None (0), so for example VerticalInsert,VerticalScroll gives 1 | 4 = 5.
            var combined = DragDropOrientations.None;
            foreach (var value in values)
                combined |= value;

            // Enum.GetValues also yields None, so five lines are printed.
            foreach (DragDropOrientations orientation in Enum.GetValues(typeof(DragDropOrientations)))
                Console.WriteLine("{0}: {1}", orientation, combined.IsOrientationSet(orientation));

            var command = new GenericCommand { ExecuteCallback = p => Console.WriteLine("Executed with {0}", p) };
            // The command gets the unparsed argument text, not the combined flags.
            command.Execute(args[0]);
            return 0;
        }
    }
}
