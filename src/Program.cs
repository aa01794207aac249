/*
 * Checks that the single command-line argument is an existing .dll path, exports its tests to an
 * XML file of the same name beside it, and prints the outcome to the console.
 */
namespace LFTTestExportTool
{
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Provides methods to handle command line arguments.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// The entry point to the application.
        /// </summary>
        /// <param name="args">Command line arguments.</param>
        private static void Main(string[] args)
        {
            // Exactly one argument is accepted; none or several print a reason and then the usage
            // line.
            if (args == null || args.Length == 0 || args.Length > 1)
            {
                if (args == null || args.Length == 0)
                {
                    Console.WriteLine(Resource.Program_Main_File_path_not_provided);
                }
                else
                {
                    Console.WriteLine(Resource.Program_Main_Invalid_arguments);
                }

                // Usage shows the running executable's own file name, so it stays correct if the
                // program is renamed.
                string strExeFilePath = Process.GetCurrentProcess().MainModule.FileName;
                string programName = Path.GetFileName(strExeFilePath);
                Console.WriteLine(Resource.Program_Main_Usage, programName);

                return;
            }

            // get the assembly file
            string assemblyFile = args[0];
            // Existence is checked before the extension, so a missing path reports not found
            // whatever its suffix.
            if (!File.Exists(assemblyFile))
            {
                Console.WriteLine("The file '{0}' was not found.", assemblyFile);
                return;
            }

            // validate that it is a DLL file
            if (!assemblyFile.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            {
                Console.WriteLine("The file '{0}' is not a valid DLL file.", assemblyFile);
                return;
            }

            // generate the output file
            string xmlOutputFile = Path.ChangeExtension(assemblyFile, "xml");
            // Recorded before exporting, since a successful export creates the file; e.g.
            // Suite.dll maps to Suite.xml in the same folder, and if that existed the message says
            // it was replaced.
            bool overwriteXMLFile = File.Exists(xmlOutputFile);

            // call export method 
            bool fileGenerated = NUnitTestExporter.Export(assemblyFile, xmlOutputFile);
            if (fileGenerated)
            {
                if (!overwriteXMLFile)
                {
                    Console.WriteLine("The '{0}' was created successfully.", xmlOutputFile);
                }
                else
                {
                    Console.WriteLine("The '{0}' was created successfully. It replaced the previous version of this file.", xmlOutputFile);
                }
            }
            else
            {
                // Export returns false both when no tests are found and when any exception occurs,
                // so this one message covers both.
                Console.WriteLine(Resource.Program_Main_File_wasn_t_generated, assemblyFile);
            }
        }
    }
}
