/*
 * Edits and saves a planning-board grid description kept in an XML file, holding the file path,
 * the parsed description and the open form in static fields that all members share.
 * LoadConfigurationForm must run first: it records the path, parses the file, wires the
 * PropertyAction events and shows the form modally. When the form reports closing, it may write
 * the description back to the same path. Class and attribute selection requests from
 * PropertyAction are passed on through this class's own events, together with the matching class
 * taken from the loaded description. The save methods strip time-scale columns before writing:
 * every one from the object columns, and all but the first from the data columns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace SelleNo
{
    public static class ConfigurationFormLoader
    {
        private static string _ConfigurationFilePath = "";
        private static ConfigurationForm _ConfigurationForm = null;
        /// <summary>
        /// Stays null until a file parses successfully, yet the parameterless save, the close
        /// handler and the attribute handler all read it.
        /// </summary>
        private static GridDescription _gridDescription = null;
        private static string _UserConfigurationPath = "";

        /// <summary>
        /// Gets or sets the user configuration path.
        /// </summary>
        /// <value>
        /// The user configuration path.
        /// </value>
        public static String UserConfigurationPath
        {
            get { return _UserConfigurationPath; }
            set { _UserConfigurationPath = value; }
        }

        /// <summary>
        /// Gets or sets the configuration file path.
        /// </summary>
        /// <value>
        /// The configuration file path.
        /// </value>
        public static String ConfigurationFilePath
        {
            get { return _ConfigurationFilePath; }
            set { _ConfigurationFilePath = value; }
        }

        public static event DelegateNativeWrapperShowSelectClassDialog EvtShowSelectClassDialog;
        public static event DelegateNativeWrapperShowSelectClassAttributeDialog EvtShowSelectClassAttributeDialog;

        public static bool LoadConfigurationForm(string configPath)
        {
            // Removing before adding keeps repeated loads from stacking duplicate handlers;
            // removing a handler that was never added does nothing.
            PropertyAction.EvtShowSelectClassDialog -= PropertyAction_EvtShowSelectClassDialog;
            PropertyAction.EvtShowSelectClassAttributeDialog -= PropertyAction_EvtShowSelectClassAttributeDialog;
            PropertyAction.EvtShowSelectClassDialog += PropertyAction_EvtShowSelectClassDialog;
            PropertyAction.EvtShowSelectClassAttributeDialog += PropertyAction_EvtShowSelectClassAttributeDialog;
            _ConfigurationFilePath = configPath;

            // Each call replaces the path and the form even when the file is missing, so the later
            // saves and the close handler use the new path.
            _ConfigurationForm = new ConfigurationForm();
            _ConfigurationForm.EvtConfigurationFormClosed += _ConfigurationForm_EvtConfigurationFormClosed ;
            
            if (File.Exists(configPath))
            {
                _gridDescription = GridDescription.ReadFromXml(File.ReadAllText(configPath, Encoding.Default));
                // A parse that yields null returns false without showing the form.
                if (_gridDescription == null) return false;
                // das Grid-Objekt dem Formular übergeben
                _ConfigurationForm.SetConfiguration(_gridDescription);
                // und das Formular anzeigen
                _ConfigurationForm.ShowDialog();
                // ShowDialog blocks, so true is returned only after the form has been closed.
                return true;
            }
            return false;
        }


        public static void SaveUserConfigurationFile(GridUserDescription description)
        {
            if (File.Exists(_ConfigurationFilePath))
            {
                FileInfo fi = new FileInfo(_ConfigurationFilePath);
                string fileName = _UserConfigurationPath + "\\PLANNINGBOARD_" + fi.Name;
                File.WriteAllText(fileName, description.WriteToXml(), Encoding.Default);

            }
        }

        public static void SaveConfigurationFile()
        {
            SaveConfigurationFile(_ConfigurationFilePath, _gridDescription );
        }
        
        /// <summary>
        /// The passed description is changed in place, so the caller's object loses the removed
        /// time-scale columns too.
        /// </summary>
        public static void SaveConfigurationFile(string configFile, GridDescription gridDescription )
        {
            // Zeitskala-Spalten aus den Beschreibungen entfernen
            List < ColumnDescription > removeCols = new List <ColumnDescription>(  );

            // Matches are collected first and removed afterwards, because removing inside this
            // index loop would skip the element that shifts into the freed slot.
            for (int i = 0; i < gridDescription.ObjectColumnDescriptionList.Count; i++)
            {
                if (gridDescription.ObjectColumnDescriptionList[i].PitAttributeType == PitAttributeType.TIMESCALE) removeCols.Add(gridDescription.ObjectColumnDescriptionList[i]);
            }

            // Spalten-Definitionen wieder entfernen 
            foreach (ColumnDescription cd in removeCols)
            {
                gridDescription.ObjectColumnDescriptionList.Remove(cd);
            }
            removeCols.Clear();


            // With data columns [A, T1, B, T2, T3], where T marks a time-scale column, T1 is kept
            // and T2 and T3 are removed, which leaves [A, T1, B].
            bool bFirst = true;
            
            for (int i = 0; i < gridDescription.DataColumnDescriptionList.Count; i++)
            {
                if (gridDescription.DataColumnDescriptionList[i].PitAttributeType == PitAttributeType.TIMESCALE)
                {
                    if ( bFirst )
                    {
                        bFirst = false;
                        // nichts machen , die erste in der Reihe, bleibt drin
                    }
                    else
                    {
                        // die folgenden werden entfernt
                        removeCols.Add(gridDescription.DataColumnDescriptionList[i]);
                    }
                }
            }

            // Spalten-Definitionen wieder entfernen 
            foreach (ColumnDescription cd in removeCols)
            {
                gridDescription.DataColumnDescriptionList.Remove(cd);
            }
            removeCols.Clear();

            // Uses the same Encoding.Default as the read in LoadConfigurationForm, so the file is
            // read and written with one encoding.
            File.WriteAllText(configFile, gridDescription.WriteToXml(), Encoding.Default);

        }



        /// <summary>
        /// EvtConfigurationFormClosed event listener
        /// </summary>
        static void _ConfigurationForm_EvtConfigurationFormClosed(bool bWriteConfigFile)
        {
            if (_ConfigurationForm != null)
            {
                _ConfigurationForm.Close(); 
            }
            
            // Unlike SaveConfigurationFile, this writes the description as it stands, without
            // removing any time-scale columns.
            if (bWriteConfigFile)
            {
                // die XML Beschreibung wegschreiben
                File.WriteAllText(_ConfigurationFilePath, _gridDescription.WriteToXml(), Encoding.Default);
            }
        }

        static void PropertyAction_EvtShowSelectClassAttributeDialog(PlanControlClassSection eSection)
        {
            // Sections not listed here raise nothing; the appointment context menu case reads its
            // class from the time-scale column.
            switch (eSection)
            {
                case PlanControlClassSection.OBJECTCLASS:
                    if (EvtShowSelectClassAttributeDialog != null) EvtShowSelectClassAttributeDialog(_gridDescription.ObjectPitClass);
                    break;

                case PlanControlClassSection.DATACLASS:
                    if (EvtShowSelectClassAttributeDialog != null) EvtShowSelectClassAttributeDialog(_gridDescription.DataPitClass);
                    break;

                case PlanControlClassSection.APPOINTCONTEXTMENUCLASS:
                    if (EvtShowSelectClassAttributeDialog != null) EvtShowSelectClassAttributeDialog(_gridDescription.GetTimeScaleColumn().AppointmentContextMenuClass);
                    break;
            }
        }

        /// <summary>
        /// PropertyAction Event Handler 
        /// </summary>
        private static void PropertyAction_EvtShowSelectClassDialog()
        {
            // With no subscriber, the request is silently dropped.
            if (EvtShowSelectClassDialog != null) EvtShowSelectClassDialog();
        }



    }
}
