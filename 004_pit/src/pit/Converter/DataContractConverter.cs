/*
 * Turns a semicolon-separated menu configuration file into four JSON files written beside it. Run
 * reads the rows into MenuConfig objects through LINQtoCSV and hands the sequence to
 * ConvertCSVToJSON, which calls the generators in a fixed order. Every generator keys each row by
 * its Classname plus "1". The sequence is deferred, so the file is parsed again each time a
 * generator enumerates it, and parse errors surface there rather than in ReadCSV. The path field,
 * set once in the constructor, is the prefix for every output and log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataContractConverter.Models;
using LINQtoCSV;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace pit.Converter
{
    public class DataContractConverter
    {
        /// <summary>
        /// Prefix put in front of every output and log file name; normally the input's directory
        /// followed by a directory separator.
        /// </summary>
        private string path;
        private string menuconfigFullPath;

        /// <summary>
        /// Resolves the file against the current directory, so menu.csv in working directory
        /// /data/pit gives menuconfigFullPath /data/pit/menu.csv and path /data/pit/.
        /// </summary>
        public DataContractConverter(string menuConfigFile)
        {
            menuconfigFullPath = Path.GetFullPath(menuConfigFile);
            string directory = Path.GetDirectoryName(menuconfigFullPath);
            if (String.IsNullOrEmpty(directory)) path = @".";
            else path = directory + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Writes progress to the console and converts. On failure it records the messages in a log
        /// file beside the input, then rethrows so callers still see the error.
        /// </summary>
        public void Run()
        {
            try
            {
                Console.WriteLine("Lese CSV");
                IEnumerable<MenuConfig> menuConfig = ReadCSV(menuconfigFullPath);
                Console.WriteLine("Konvertiere CSV nach JSON");
                ConvertCSVToJSON(menuConfig);
            }
            catch (AggregatedException ex)
            {
                // LINQtoCSV collects the errors of all bad rows into one AggregatedException and
                // stores them in Data under InnerExceptionsList. Each message becomes one line of
                // CSVErrors.log, which each run overwrites.
                var exceptions = (List<Exception>)(ex.Data["InnerExceptionsList"]);
                var lines = new string[exceptions.Count];
                var i = 0;
                foreach (var exception in exceptions)
                {
                    lines[i] = exception.Message;
                    i++;
                }
                File.WriteAllLines(path+"CSVErrors.log",lines);
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, including one thrown while writing the JSON files, leaves
                // only its message in Errors.log, overwriting earlier content.
                File.WriteAllText(path + "Errors.log", ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// The file has no header row, so columns are matched by the FieldIndex values on
        /// MenuConfig's attributes. Permissions has no attribute and is filled only through the
        /// Buttons setter.
        /// </summary>
        private IEnumerable<MenuConfig> ReadCSV(string filename)
        {
            CsvFileDescription inputFileDescription = new CsvFileDescription
            {
                SeparatorChar = ';',
                FirstLineHasColumnNames = false,
                EnforceCsvColumnAttribute = true            // Nur die Columns einlesen, die mit CsvColumnAttribute markiert sind.
            };
            CsvContext cc = new CsvContext();
            // Read returns a deferred sequence: nothing is parsed until it is enumerated.
            return cc.Read<MenuConfig>(filename, inputFileDescription);
        }

        /// <summary>
        /// The order matters. CreateWorkflowMainMenuSelector copies the file that
        /// CreateWorkflowMainMenuClassic wrote, so it must run after it.
        /// </summary>
        private void ConvertCSVToJSON(IEnumerable<MenuConfig> menuConfig)
        {
            Console.WriteLine("Erzeuge Klassendefinitionsdatei (ContractClassDefinitions.json)");
            CreateContractClasses(menuConfig);
            Console.WriteLine("Erzeuge WorkflowStartMenuTile.json");
            CreateWorkflowStartMenuTile(menuConfig);
            Console.WriteLine("Erzeuge WorkflowMainMenuClassic.json");
            CreateWorkflowMainMenuClassic(menuConfig);
            Console.WriteLine("Erzeuge WorkflowMainMenuSelector.json");
            CreateWorkflowMainMenuSelector(menuConfig);
            Console.WriteLine("Fertig");
        }

        /// <summary>
        /// Builds one entry per row under classes, keyed Classname plus "1": a row with Classname
        /// Article gives key Article1 and pitClassname Article. Two rows with the same Classname
        /// give the same key, and JObject rejects the duplicate property with an exception.
        /// </summary>
        private void CreateContractClasses(IEnumerable<MenuConfig> menuConfig)
        {
            // CreateDerived is an int: Convert.ToBoolean maps 0 to false and any other value to
            // true. permissions is the serialized Permissions object, whose public fields become
            // save, create and the others.
            JObject classDefinitions =
                new JObject(
                    new JProperty("classes",
                        new JObject(
                            from entry in menuConfig
                            select new JProperty(entry.Classname + "1",
                                new JObject(
                                    new JProperty("pitClassname", entry.Classname),
                                    new JProperty("filterFile", entry.Filterfile),
                                    new JProperty("createDerived", Convert.ToBoolean(entry.CreateDerived)),
                                    new JProperty("permissions", JToken.FromObject(entry.Permissions))

                                    )
                                )
                            )
                        )
                    );
            // Overwrites any existing file; JObject.ToString writes indented JSON.
            File.WriteAllText(path + "ContractClassDefinitions.json", classDefinitions.ToString());
        }

        /// <summary>
        /// Builds the tile start menu. Each row gets one section with LanguageCode as both title
        /// and altTitle, a fixed icon, colour and size, and a layout with the input form on top and
        /// the table below. A single group1 lists every section id in file order.
        /// </summary>
        private void CreateWorkflowStartMenuTile(IEnumerable<MenuConfig> menuConfig)
        {
            JObject startMenuTile = new JObject(
                new JProperty("sections",
                    new JObject(
                        from entry in menuConfig
                        select new JProperty(entry.Classname + "1",
                            new JObject(
                                new JProperty("classID", entry.Classname + "1"),
                                new JProperty("title", entry.LanguageCode),
                                new JProperty("altTitle", entry.LanguageCode),
                                new JProperty("icon",
                                    new JObject(
                                        new JProperty("name", "icon-home")
                                        )
                                    ),
                                new JProperty("bgColor", "bg-color-red"),
                                new JProperty("dimensions",
                                    new JObject(
                                        new JProperty("size", "single")
                                        )
                                    ),
                                new JProperty("layout",
                                    new JObject(
                                        new JProperty("inputForm",
                                            new JObject(
                                                new JProperty("enable", true),
                                                new JProperty("position", "top"),
                                                new JProperty("expandable", new JObject(
                                                    new JProperty("enable", false),
                                                    new JProperty("isExpanded", false),
                                                    new JProperty("caption", "")
                                                    )
                                                    )
                                                )
                                            ),
                                        new JProperty("table",
                                            new JObject(
                                                new JProperty("enable", true),
                                                new JProperty("position", "bottom"),
                                                new JProperty("expandable", new JObject(
                                                    new JProperty("enable", false),
                                                    new JProperty("isExpanded", false),
                                                    new JProperty("caption", "")
                                                    )
                                                    )
                                                )
                                            )
                                        )
                                    )
                                )
                            )
                        )
                    ),
                new JProperty("groups",
                    new JObject(
                        new JProperty("group1",
                            new JObject(
                                new JProperty("title", "##Gruppenbezeichnung"),
                                new JProperty("sections",
                                    new JArray(
                                        from entry in menuConfig
                                        select new JValue(entry.Classname + "1")
                                        )
                                    )
                                )
                            )
                        )
                    )
                );
            File.WriteAllText(path + "WorkflowStartMenuTile.json", startMenuTile.ToString());
        }

        /// <summary>
        /// Same structure as the tile menu but without bgColor and dimensions. The icon name is
        /// derived per row, so Classname Article gets Article.png.
        /// </summary>
        private void CreateWorkflowMainMenuClassic(IEnumerable<MenuConfig> menuConfig)
        {
            JObject mainMenuClassic = new JObject(
                new JProperty("sections",
                    new JObject(
                        from entry in menuConfig
                        select new JProperty(entry.Classname + "1",
                            new JObject(
                                new JProperty("classID", entry.Classname + "1"),
                                new JProperty("title", entry.LanguageCode),
                                new JProperty("altTitle", entry.LanguageCode),
                                new JProperty("icon",
                                    new JObject(
                                        new JProperty("name", entry.Classname + ".png")
                                        )
                                    ),
                                new JProperty("layout",
                                    new JObject(
                                        new JProperty("inputForm",
                                            new JObject(
                                                new JProperty("enable", true),
                                                new JProperty("position", "top"),
                                                new JProperty("expandable", new JObject(
                                                    new JProperty("enable", false),
                                                    new JProperty("isExpanded", false),
                                                    new JProperty("caption", "")
                                                    )
                                                    )
                                                )
                                            ),
                                        new JProperty("table",
                                            new JObject(
                                                new JProperty("enable", true),
                                                new JProperty("position", "bottom"),
                                                new JProperty("expandable", new JObject(
                                                    new JProperty("enable", false),
                                                    new JProperty("isExpanded", false),
                                                    new JProperty("caption", "")
                                                    )
                                                    )
                                                )
                                            )
                                        )
                                    )
                                )
                            )
                        )
                    ),
                new JProperty("groups",
                    new JObject(
                        new JProperty("group1",
                            new JObject(
                                new JProperty("title", "##Gruppenbezeichnung"),
                                new JProperty("sections",
                                    new JArray(
                                        from entry in menuConfig
                                        select new JValue(entry.Classname + "1")
                                        )
                                    )
                                )
                            )
                        )
                    )
                );
            File.WriteAllText(path + "WorkflowMainMenuClassic.json", mainMenuClassic.ToString());
        }

        /// <summary>
        /// Produces the selector menu as a byte copy of the classic menu file, overwriting any
        /// previous selector file. The rows are not read again here.
        /// </summary>
        private void CreateWorkflowMainMenuSelector(IEnumerable<MenuConfig> menuConfig)
        {
            File.Copy(path + "WorkflowMainMenuClassic.json", path + "WorkflowMainMenuSelector.json", true);
        }
    }
}
