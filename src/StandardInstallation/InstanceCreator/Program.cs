/*
 * Command-line entry point that either creates an installation-set instance XML file or adds a
 * product to one. After CmdArgParser reads the arguments, exactly one of two modes runs. The -isi
 * mode writes a new file describing the installation set, and the -product mode appends a Product
 * element to a file already written. These must be separate runs with -isi first, because
 * AddProductEntry requires the output file to exist.
 */
using System;

namespace torneTec.MSIBootstrapper.InstallationSetInstanceCreator
{
    class Program
    {
        /// <summary>
        /// If neither -isi nor -product is given and no help switch is present, Main ends without
        /// any output.
        /// </summary>
        static void Main(string[] args)
        {
            //process command line
            CmdArgParser cap = new CmdArgParser(args);

            // Help takes priority over every other switch. Switch names are matched
            // case-sensitively, so "-H" does not count as help.
            if ((cap == null) || (cap["h"] != null) || (cap["help"] != null))
            {
                Usage();
                return;
            }

            // Asking for both modes in one call only prints the usage text.
            if ((cap["isi"] != null) && (cap["product"] != null))
            {
                Usage();
                return;
            }

            //create
            if (cap["isi"] != null)
            {
                // All eight switches checked here must be present. Otherwise the usage text is
                // printed and no file is written.
                if ((cap["instset"] == null) ||
                    (cap["instset"][0] == null) ||
                    (cap["guid"] == null) ||
                    (cap["guid"][0] == null) ||
                    (cap["version"] == null) ||
                    (cap["version"][0] == null) ||
                    (cap["release"] == null) ||
                    (cap["release"][0] == null) ||
                    (cap["dn"] == null) ||
                    (cap["dn"][0] == null) ||
                    (cap["un"] == null) ||
                    (cap["un"][0] == null) ||
                    (cap["desc"] == null) ||
                    (cap["desc"][0] == null) ||
                    (cap["file"] == null) ||
                    (cap["file"][0] == null))
                {
                        Usage();
                        return;
                }

                // Only the first value of each switch is used, and any further values are ignored.
                XMLISInstance xmlISInstance = new XMLISInstance();

                xmlISInstance.Description           = cap["desc"][0].ToString();                
                xmlISInstance.GUID                  = cap["guid"][0].ToString();
                xmlISInstance.Version               = cap["version"][0].ToString();
                xmlISInstance.InstallationSetDir    = cap["instset"][0].ToString();
                xmlISInstance.UniqueName            = cap["un"][0].ToString();
                xmlISInstance.DisplayName           = cap["dn"][0].ToString();            
                xmlISInstance.OutputFileName        = cap["file"][0].ToString();
                xmlISInstance.Release               = cap["release"][0].ToString();

                // Only XML errors and missing-file errors are reported, by printing their message.
                // Any other exception propagates out of Main.
                try
                {
                    xmlISInstance.CreateInstallationSet();
                }
                catch (System.Xml.XmlException xmlEx)
                {
                    Console.WriteLine(xmlEx.Message);
                }
                catch (System.IO.FileNotFoundException fnfEx)
                {
                    Console.WriteLine(fnfEx.Message);
                }
            }

            //add product entry
            else if (cap["product"] != null)
            {
                // Product mode checks six switches. It does not read -guid, -release or -instset,
                // since a Product element carries none of them.
                if ((cap["relpath"] == null) ||
                    (cap["relpath"][0] == null) ||
                    (cap["version"] == null) ||
                    (cap["version"][0] == null) ||                    
                    (cap["dn"] == null) ||
                    (cap["dn"][0] == null) ||
                    (cap["un"] == null) ||
                    (cap["un"][0] == null) ||
                    (cap["desc"] == null) ||
                    (cap["desc"][0] == null) ||
                    (cap["file"] == null) ||
                    (cap["file"][0] == null))
                {
                    Usage();
                    return;
                }

                // -file must name the file an earlier -isi run produced, and the new product entry
                // is written back into that same file.
                XMLISInstance xmlISInstance = new XMLISInstance();

                xmlISInstance.OutputFileName    = cap["file"][0].ToString();
                xmlISInstance.Version           = cap["version"][0].ToString();
                xmlISInstance.DisplayName       = cap["dn"][0].ToString();
                xmlISInstance.Description       = cap["desc"][0].ToString();
                xmlISInstance.UniqueName        = cap["un"][0].ToString();
                xmlISInstance.RelativePath      = cap["relpath"][0].ToString();

                try
                {
                    xmlISInstance.AddProductEntry();
                }
                catch(System.IO.FileNotFoundException fnfEx)
                {
                    Console.WriteLine(fnfEx.Message);
                }
                catch(System.Xml.XmlException xmlEx)
                {
                    Console.WriteLine(xmlEx.Message);
                }            
            }
        }

        private static void Usage()
        {
            Console.WriteLine("(c) 2010, torneTec GmbH. All rights reserved.");
            Console.WriteLine("");            
            Console.WriteLine("possible arguments: -isi -instset:<path> -guid:<guid> -version:<version> -release:<release> -un:<name> -dn:<displayname> -desc:<description> -file:<filename>");
            Console.WriteLine("\t-product -relpath:<relativepath> -desc:<Description> -dn:<displayname> -un:<uniquename> -version:<version> -file:<filename>");
            Console.WriteLine("-isi and -product are exclusive. First call with -isi...then make a second call with -product.");
            Console.WriteLine("");
        }
    }
}
