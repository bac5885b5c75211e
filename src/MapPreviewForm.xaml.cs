/*
 * Lets the user review and edit, per unit operation, the list of equipment tags mapped to it, then
 * writes the result back into the map file. The constructor reads unit operation names, models,
 * display names and stored mappings through the DllFuncs calls, and keeps one CData per unit
 * operation in m_Mappings. Only one unit operation's rows sit in m_MapCollection, the grid's
 * collection, at a time. LoadPrevCollection copies those rows back into m_Mappings before another
 * unit operation is shown or the results are saved. The configuration handlers rebuild the rows
 * from configuration defaults. btnOk_Click serializes every CData into two sections, and CleanUp
 * releases everything afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WPFMapForms.Properties;

namespace WPFMapForms
{
    /// <summary>
    /// Interaction logic for MapPreviewForm.xaml
    /// </summary>
    public partial class MapPreviewForm : Window
    {
        string m_strMapFile;
        string m_strConfigFile;
        string m_strMenuFile;
        string m_strRefFile;
        string m_strProcFile;
        bool m_bPreview;
        /// <summary>
        /// Models that have configurations. LoadData and LoadMappings test a model against it to
        /// decide whether the first stored tag line is a configuration name and whether the
        /// combobox is filled.
        /// </summary>
        List<string> m_ConfigList;
        /// <summary>
        /// Configuration name to image file name, resolved under the TowerConfig resource folder. A
        /// configuration missing from it simply shows no image.
        /// </summary>
        Dictionary<string, string> m_ImgDictionary;
        /// <summary>
        /// Rows of the grid for the unit operation currently shown. Each row remembers its UnitOp
        /// and Config, so LoadPrevCollection can tell which CData it belongs to.
        /// </summary>
        ObservableCollection<MapData> m_MapCollection;
        /// <summary>
        /// One CData per unit operation id, holding model, configuration, DoMap and the
        /// tag/display-name pairs; this is what btnOk_Click writes out.
        /// </summary>
        Dictionary<string, CData> m_Mappings;
        /// <summary>
        /// Unit operation id to display name; ReadDisplayMapper ensures every id read by
        /// LoadUnitOps has an entry, falling back to the id itself.
        /// </summary>
        Dictionary<string, string> m_unitops;
        /// <summary>
        /// Items bound to the unit operation list box, sorted by Name once loading ends.
        /// </summary>
        List<UOItem> m_lstsource;

        public MapPreviewForm(IntPtr parent, string strMapFile, string strProcFile, string strMenuFile,
                                       string strRefFile, string strConfigFile, bool bPreview)
        {
            Localization.ApplyAspenLanguageSelection();
            m_strConfigFile = strConfigFile;
            m_strMapFile = strMapFile;
            m_strMenuFile = strMenuFile;
            m_strRefFile = strRefFile;
            m_strProcFile = strProcFile;
            m_bPreview = bPreview;
            m_MapCollection = new ObservableCollection<MapData>();
            m_Mappings = new Dictionary<string, CData>();
            m_unitops = new Dictionary<string, string>();
            m_lstsource = new List<UOItem>();
            InitializeComponent();
            CreateImageDictionary();
            //Do the orange border thing to make it look modal...
            WindowInteropHelper helper = new WindowInteropHelper(this);
            helper.Owner = parent;
            // Configuration models must be loaded before LoadUnitOps, because LoadData checks
            // m_ConfigList for each unit operation while the unit operations are read.
            GetConfigurationModels();
            LoadUnitOps();
            // Sorting happens after all items are built, so the Index passed to each UOItem
            // reflects read order, not list position.
            m_lstsource.Sort(delegate(UOItem a, UOItem b)
                      {
                          return a.Name.CompareTo(b.Name);
                      });
            lbUnitOp.ItemsSource = m_lstsource;
            lbUnitOp.SelectedIndex = 0;
            // The first item after sorting is shown initially, using the same "id(model)" key
            // format that LoadData and LoadMappings parse.
            UOItem item = (UOItem)lbUnitOp.Items.GetItemAt(0);
            LoadMappings(item.Id + "(" + item.Model + ")");
        }

        /// <summary>
        /// Opens the Map Preview Dialog
        /// </summary>
        public bool Open()
        {
            ShowDialog();
            // Only a successful btnOk_Click sets DialogResult to true; Cancel, a failed save or
            // closing the window all give false.
            if (DialogResult.HasValue && DialogResult.Value == true)
                return true;
            return false;
        }

        /// <summary>
        /// Gets the Collection of mapped items
        /// </summary>
        public ObservableCollection<MapData> MapCollection
        {
                  // Returns null once CleanUp has run, which happens on both OK and Cancel before
                  // the window closes.
                  get { return m_MapCollection; }
        }

        /// <summary>
        /// Loads the unitops defined in the process file.
        /// </summary>
        private void LoadUnitOps()
        {
            // The native reader fills a caller-sized buffer, so the section listing is limited to
            // NUM_SLOTS_SIZE characters.
            StringBuilder sbUnitOps = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
            try
            {
                //Get the unitops
                DllFuncs._ic_ld_6(m_strMapFile, "Simulation Models", sbUnitOps, CConstants.NUM_SLOTS_SIZE);
                // Each line of the returned text is taken as one unit operation id; the same array
                // drives display-name lookup and the per-item loop.
                string[] str = sbUnitOps.ToString().Split('\n');
                ReadDisplayMapper(str);
                for (int i = 0; i < str.Count(); i++)
                {
                    StringBuilder temp = new StringBuilder(512);
                    string strErr = string.Empty;
                    // The model of the unit operation comes back in temp and becomes part of the
                    // "id(model)" string passed to LoadData.
                    DllFuncs._ic_ld_10(m_strProcFile, str[i], "ITEM MODEL", temp, strErr);
                    CData s = new CData();
                    // Dictionary.Add throws on a repeated id; the outer catch then stops loading
                    // the remaining unit operations.
                    m_Mappings.Add(str[i], s);
                    strErr = str[i] + "(" + temp.ToString() + ")";
                    // The m_unitops lookup cannot miss here because ReadDisplayMapper added every
                    // id in str before the loop.
                    UOItem item = new UOItem(str[i], m_unitops[str[i]], temp.ToString(), i);
                    m_lstsource.Add(item);
                    // LoadData needs the CData added just above, since it writes Model,
                    // Configuration and items into m_Mappings[id].
                    LoadData(strErr);
                    temp = null;
                }
                sbUnitOps = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the display names of unitops.
        /// </summary>
        /// <param name="slots">Array of unitops</param>
        private void ReadDisplayMapper(string[] slots)
        {
            //Path to the file
            int j = m_strProcFile.LastIndexOf("proc");
            // For example "dir\\name.proc" gives j at the last "proc" and the path
            // "dir\\name.dispid.dat". If "proc" is absent, j is -1 and Substring throws, which
            // LoadUnitOps' catch absorbs.
            string path = m_strProcFile.Substring(0, j) + "dispid.dat";

            if (File.Exists(path))
            {
                using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (BufferedStream bs = new BufferedStream(fs))
                    {
                        using (StreamReader sr = new StreamReader(bs))
                        {
                            string line;
                            string[] map;
                            while ((line = sr.ReadLine()) != null)
                            {
                                // Each line is "id=display name". A blank line or one without both
                                // parts is skipped.
                                map = line.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                                // With RemoveEmptyEntries, "a=b=c" yields three parts and only "b"
                                // is used, while "=b" yields one part and is skipped.
                                if (map.Length < 2)
                                    continue;
                                // A later line with the same id overwrites the earlier display
                                // name.
                                m_unitops[map[0]] = map[1];
                            }
                            sr.Close();
                        }
                        bs.Close();
                    }
                    fs.Close();
                }
            }
            // Ids without an entry in the file display as themselves.
            foreach(string slot in slots)
            {
                if(!m_unitops.Keys.Contains(slot))
                    m_unitops[slot] = slot;

            }
        }


        /// <summary>
        /// Loads the mappings for the selected UnitOp.
        /// </summary>
        /// <param name="strItem">Selected UnitOp.</param>
        private void LoadData(string strItem)
        {
            //Parse item name - model
            int i = strItem.LastIndexOf("(");
            // For "T1(ABC)": i is 2, the closing paren is at 6, so j is 6 - 3 = 3 and the model is
            // Substring(3, 3) = "ABC", the name "T1".
            int j = strItem.LastIndexOf(")") - (i + 1);
            string EquipmentName = strItem.Substring(0, i).Trim();
            string Model = strItem.Substring(i + 1, j).Trim();
            // Requires a CData already stored under EquipmentName; LoadUnitOps adds it just before
            // calling here.
            m_Mappings[EquipmentName].Model = Model;
            try
            {
                StringBuilder sbTags = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
                StringBuilder sbDispNames = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
                DllFuncs._ic_ld_10(m_strMapFile, "Mapped Models (Source-ICARUS)", EquipmentName, sbTags, "");
                DllFuncs._ic_ld_10(m_strMapFile, "Mapped Display Names", EquipmentName, sbDispNames, "");
                string[] strEquipmentTag = sbTags.ToString().Split('\n');
                string[] strDisplayName = sbDispNames.ToString().Split('\n');
                // For a configuration model, the first stored tag line is the configuration name
                // rather than a tag, unless the entry is marked _DO_NOT_MAP. It is moved into
                // Configuration and dropped from the tag list.
                if (m_ConfigList.Contains(Model) && string.Compare(strEquipmentTag[0], "_DO_NOT_MAP") != 0)
                {
                    m_Mappings[EquipmentName].Configuration = strEquipmentTag[0];
                    strEquipmentTag = strEquipmentTag.Skip(1).ToArray();
                }
                int countDispName = strDisplayName.Count();
                string strDispName = string.Empty;
                for (int k = 0; k < strEquipmentTag.Count(); k++)
                {
                    // The stored display name is preferred. When it is missing or empty, the text
                    // after the 14-character type column is used, e.g. "PUMP" padded to 14
                    // followed by "P101-A" gives "P101-A".
                    if ((k < countDispName) && string.Compare(strDisplayName[k], "", true) != 0)
                        strDispName = strDisplayName[k];
                    else
                        strDispName = strEquipmentTag[k].Substring(14).Trim();
                    // A _DO_NOT_MAP line adds no item and turns mapping off for the whole unit
                    // operation.
                    if (string.Compare(strEquipmentTag[k], "_DO_NOT_MAP") == 0)
                    {
                        //No mappings.
                        m_Mappings[EquipmentName].DoMap = false;
                    }
                    else
                    {
                        m_Mappings[EquipmentName].AddItems(strEquipmentTag[k], strDispName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the mappings and populates the grid.
        /// </summary>
        /// <param name="item">The UnitOp name</param>
        private void LoadMappings(object item)
        {
            //Parse item name - model
            string s = (string)item;
            int i = s.LastIndexOf("(");
            // An empty string, passed when no unit operation is selected, leaves the grid and
            // combobox untouched.
            if (i == -1) return;
            int j = s.LastIndexOf(")") - (i + 1);
            string EquipmentName = s.Substring(0, i).Trim();
            string Model = s.Substring(i + 1, j).Trim();
            m_Mappings[EquipmentName].Model = Model;
            StringBuilder sbConfigs = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
            //Populate the combobox and the image
            cbConfig.Items.Clear();
            imgConfig.Source = null;

            // The combobox is filled only for models with configurations; LoadConfigurations
            // re-enables it, otherwise it is disabled.
            if (m_ConfigList.Contains(Model))
            {
                try
                {
                    DllFuncs._ic_ld_10(m_strConfigFile, "Configurations", Model, sbConfigs, "");
                }
                catch (Exception) 
                {
                    return; 
                }               
                LoadConfigurations(sbConfigs);
            }
            else
            {
                cbConfig.IsEnabled = false;
            }
            // The grid is built from the CData contents, which may already include edits saved
            // earlier by LoadPrevCollection.
            string[] strTag = m_Mappings[EquipmentName].GetKeys();
            string[] strDisp = m_Mappings[EquipmentName].GetValues();
            string strConfig = string.Empty;
            strConfig = m_Mappings[EquipmentName].Configuration;
            MakeCollection(strTag, strDisp, EquipmentName, strConfig);
            // When this raises cbConfig_SelectionChanged, the selected text equals the stored
            // Configuration, so that handler returns without rebuilding.
            cbConfig.SelectedItem = strConfig;
            // Null, empty or unknown configuration names show no image; imgConfig.Source was
            // already cleared above.
            if (strConfig != null && string.Compare(strConfig, "") != 0 && m_ImgDictionary.Keys.Contains(strConfig))
            {
                //Display the image
                BitmapImage bi = new BitmapImage();
                StringBuilder sb = new StringBuilder(512);
                sb.Append("TowerConfig/");
                sb.Append(m_ImgDictionary[strConfig]);
                bi.BeginInit();
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                // Pack URI into this assembly's resources, e.g.
                // ".../;component/TowerConfig/FullSplit.PNG".
                bi.UriSource = new Uri("pack://application:,,,/"
                             + executingAssembly.GetName().Name
                             + ";component/"
                             + sb.ToString(), UriKind.Absolute);
                bi.EndInit();
                imgConfig.Source = bi;
                imgConfig.Stretch = Stretch.Uniform;
            }
        }

        /// <summary>
        /// Displays the Mappings in the listview.
        /// </summary>
        private void MakeCollection(string[] sObj, string[] sDisp, string strUnitOp, string strConfig)
        {
            // The collection is cleared rather than replaced when it exists, so the grid bound to
            // it keeps the same instance.
            if (m_MapCollection != null)
                m_MapCollection.Clear();
            else
                m_MapCollection = new ObservableCollection<MapData>();

            int iDispCount = sDisp.Count();
            int matchIndex = -1;
            for (int i = 0; i < sObj.Count(); i++)
            {
                // Each object name holds the equipment type in its first 14 characters and the tag
                // after them; a name shorter than 14 characters makes Substring throw.
                string eType = sObj[i].Substring(0, 14).Trim();
                string eDesc = GetDescription(eType);
                string eTag = sObj[i].Substring(14);
                string eDisp = string.Empty;
                // Display name falls back to the trimmed tag when sDisp is shorter than sObj or
                // holds an empty string at that index.
                if (i < iDispCount && string.Compare(sDisp[i], "", true) != 0)
                    eDisp = sDisp[i];
                else
                    eDisp = sObj[i].Substring(14).Trim();                
                MapData md = new MapData(eType, eDisp, eDesc);
                // Every row is also written into the CData, so CData and grid hold the same pairs
                // after a rebuild.
                m_Mappings[strUnitOp].AddItems(sObj[i], eDisp);
                md.UnitOp = strUnitOp;
                md.Config = strConfig;
                md.ObjectName = sObj[i];
                // A suffix is only looked for when a configuration is set: for tag "P101-A" the
                // last '-' is at 4, giving suffix "A". DisplaySelectionForm later compares these
                // suffixes.
                if (!string.IsNullOrEmpty(strConfig))
                {
                    matchIndex = eTag.LastIndexOf('-');
                }
                if (matchIndex != -1)
                    md.Suffix = eTag.Substring(matchIndex + 1).Trim();

                // When the unit operation is marked not to map, every row is shown as not
                // mappable.
                if(!m_Mappings[strUnitOp].DoMap)
                    md.CanMap = false;
                m_MapCollection.Add(md);
            }
        }

        /// <summary>
        /// Loads the configurations for the specific Model.
        /// </summary>
        /// <param name="s">String containing the configurations</param>
        private void LoadConfigurations(StringBuilder s)
        {
            // One combobox entry per line, empty lines included.
            string[] conf = s.ToString().Split('\n');
            for (int i = 0; i < conf.Count(); i++)
            {
                cbConfig.Items.Add(conf[i]);
            }
            cbConfig.IsEnabled = true;
        }

       /// <summary>
        /// Gets the supported configuration models.
        /// </summary>
        private void GetConfigurationModels()
        {
            // Disabled until a model with configurations is loaded in LoadMappings.
            cbConfig.IsEnabled = false;
            m_ConfigList = new List<string>();
            try
            {
                StringBuilder sb = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
                DllFuncs._ic_ld_6(m_strConfigFile, "Configurations", sb, CConstants.NUM_SLOTS_SIZE);
                // Each line is one model name that has configurations; on an exception the list
                // stays empty and no model gets a configuration combobox.
                string[] str = sb.ToString().Split('\n');
                for (int i = 0; i < str.Count(); i++)
                {
                    m_ConfigList.Add(str[i]);
                }
                sb = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the description of the Equipment.
        /// </summary>
        /// <param name="s">Equipment Type</param>
        /// <returns></returns>
        private string GetDescription(string s)
        {
            try
            {
                StringBuilder sb = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
                DllFuncs._ic_ld_10(m_strMenuFile, "Process equipment", s, sb, "");
                // The description is the fourth line of the entry; an entry with fewer lines
                // throws and "" is returned.
                string desc = sb.ToString().Split('\n')[3];
                return desc;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Event for selecting another configuration from the combobox.
        /// </summary>
        private void cbConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox c = (ComboBox)sender;
            // Clearing the items in LoadMappings raises this event. With no items or no selection
            // there is nothing to apply.
            if (c.Items.Count < 1 || c.SelectedItem == null) return;

            // The change applies to the unit operation selected in the list box. Its Id keys
            // m_Mappings, while the name before "(" in NameModel is used for display names.
            string strNewConfig = c.SelectedItem.ToString();
            UOItem item = (UOItem)lbUnitOp.SelectedItem;
            string strItem = item.NameModel;

            //Parse item name - model
            int i = strItem.LastIndexOf("(");
            string EquipmentName = strItem.Substring(0, i).Trim();
            string uo = item.Id;
            if (!m_Mappings.Keys.Contains(uo)) return;
            //Get the backup configuration 
            CData data = m_Mappings[uo];
            string strCurrConfig = data.Configuration;
            string Model = data.Model;
            // Reselecting the current configuration, ignoring case, keeps the rows as they are;
            // this also stops the rebuild when LoadMappings sets SelectedItem.
            if (string.Compare(strNewConfig, strCurrConfig, true) == 0)
                return;
            StringBuilder sbEqTags = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
            StringBuilder sbDefault = new StringBuilder(1024);
            StringBuilder sbDefaultTags = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
            StringBuilder sbType = new StringBuilder(512);
            Dictionary<string, string> tdict = new Dictionary<string, string>();
            try
            {
                //Load default mapping of configuration 
                DllFuncs._ic_ld_10(m_strRefFile, "Mapped Models (Source-ICARUS)", Model, sbEqTags, "");
                // The first line of the reference entry is compared with the chosen configuration;
                // the rest are tag lines with type in the first 14 characters.
                List<string> strEqTags = sbEqTags.ToString().Split('\n').ToList<string>();
                // When the reference file already stores this configuration, its tag list is reused.
                // tdict maps each tag text after column 14 to its equipment type.
                if (string.Compare(strNewConfig, strEqTags[0].Trim(), true) == 0)
                {
                    strEqTags.RemoveAt(0);
                    for (int j = 0; j < strEqTags.Count(); j++)
                    {
                        tdict.Add(strEqTags[j].Substring(14).Trim(), strEqTags[j].Substring(0, 14).Trim());
                        strEqTags[j] = strEqTags[j].Substring(14).Trim();
                    }
                }
                else
                {
                    strEqTags.Clear();
                    // Otherwise the tag names come from the configuration itself, and the default
                    // mapping entry for the model names the section read next. That section lists
                    // the default tags, each looked up for its equipment type.
                    DllFuncs._ic_ld_10(m_strConfigFile, strNewConfig, "Equipment Display Name", sbEqTags, "");
                    DllFuncs._ic_ld_10(m_strConfigFile, "Configurations Default Mapping", Model, sbDefault, "");
                    DllFuncs._ic_ld_6(m_strConfigFile, sbDefault.ToString(), sbDefaultTags, CConstants.NUM_SLOTS_SIZE);
                    strEqTags = sbEqTags.ToString().Split('\n').ToList<string>();
                    string[] strDefaultTags = sbDefaultTags.ToString().Split('\n');
                    for (int j = 0; j < strDefaultTags.Count(); j++)
                    {
                        sbType = new StringBuilder(512);
                        DllFuncs._ic_ld_10(m_strConfigFile, sbDefault.ToString(), strDefaultTags[j], sbType,"");
                        // A repeated default tag makes Add throw, which sends control to the catch
                        // and restores the previous selection.
                        tdict.Add(strDefaultTags[j],sbType.ToString()); 
                        
                    }
                }
                string strEquipmentTag = string.Empty;
                string strDisplayTag = string.Empty;
                // One new tag and display name per configuration tag, in configuration order.
                string[] newEqTags = new string[strEqTags.Count()];
                string[] newEqDisp = new string[strEqTags.Count()];

                string[] tempTags = m_Mappings[uo].GetKeys();
                string[] tempDisp = m_Mappings[uo].GetValues();
                for (int j = 0; j < strEqTags.Count(); j++)
                {
                    //If the Equipment Tag has been already mapped, use that mapping
                    i = m_Mappings[uo].FindMatch(strEqTags[j]);
                    // A tag already mapped keeps its existing object name and display name, so
                    // user edits survive a configuration change.
                    if (i != -1)
                    {
                        newEqTags[j] = tempTags[i];
                        newEqDisp[j] = tempDisp[i];
                        continue;
                    }

                    //else create a new Tag
                    strEquipmentTag = tdict[strEqTags[j]];
                    strDisplayTag = tdict[strEqTags[j]];
                    strEquipmentTag = strEquipmentTag.PadRight(14);
                    // New object name is the type padded to 14 plus "uo-tag", e.g. type "PUMP", uo
                    // "T1", tag "A" gives "PUMP" padded to 14 followed by "T1-A".
                    strEquipmentTag += uo;
                    strEquipmentTag += "-";
                    strEquipmentTag += strEqTags[j];
                    newEqTags[j] = strEquipmentTag;
                    strDisplayTag = strDisplayTag.PadRight(14);
                    strDisplayTag += EquipmentName;
                    strDisplayTag += "-";
                    strDisplayTag += strEqTags[j];
                    // Dropping the 14-character type column leaves the display name
                    // "EquipmentName-tag", e.g. "Tower 1-A".
                    newEqDisp[j] = strDisplayTag.Substring(14);
                }
                //Clear the data 
                m_Mappings[uo].ClearItems();
                m_Mappings[uo].Configuration = strNewConfig;
                // Rows get Config set to the new configuration, so LoadPrevCollection later stores
                // that configuration back.
                MakeCollection(newEqTags, newEqDisp, uo, strNewConfig);
                // No image branch for an unknown configuration means the previous image stays
                // displayed.
                if (m_ImgDictionary.Keys.Contains(strNewConfig))
                {
                    //Display Image for config
                    BitmapImage bi = new BitmapImage();
                    StringBuilder sb = new StringBuilder();
                    sb.Append("TowerConfig/");
                    sb.Append(m_ImgDictionary[strNewConfig]);
                    bi.BeginInit();
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                    bi.UriSource = new Uri("pack://application:,,,/"
                             + executingAssembly.GetName().Name
                             + ";component/"
                             + sb.ToString(), UriKind.Absolute);
                    bi.EndInit();
                    imgConfig.Source = bi;
                    imgConfig.Stretch = Stretch.Uniform;
                }
            }
            catch (Exception)
            {
                // The combobox goes back to the configuration the grid still shows.
                c.SelectedItem = data.Configuration;
            }
            sbDefault = null;
            sbEqTags = null;
            sbDefaultTags = null;
        }

        /// <summary>
        /// Event when another unitop is selected.
        /// </summary>
        private void lbUnitOp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Edits in the rows of the unit operation being left must be saved into m_Mappings
            // before LoadMappings replaces the rows.
            LoadPrevCollection();
            UOItem item = lbUnitOp.SelectedItem as UOItem;
            string s = string.Empty;
            if (item != null)
            {
                // When nothing is selected, for example after a Ctrl+click on the selected unit
                // operation, an empty string is passed on and the grid stays as it is.
                s = item.Id + "(" + item.Model + ")";
            }
            LoadMappings(s);
        }

        /// <summary>
        /// Re adds the items to the mapping  
        /// </summary>
        private void LoadPrevCollection()
        {
            // An empty grid saves nothing, so the stored CData keeps its previous contents.
            if (m_MapCollection == null || m_MapCollection.Count < 1)
                return;

            // All rows belong to one unit operation, so the first row identifies it and supplies
            // the configuration to store.
            MapData md = m_MapCollection[0];
            CData data = null;
            string uo = md.UnitOp;
            if (m_Mappings.Keys.Contains(uo))
            {
                // Restores the configuration held by the rows, which may differ from Configuration
                // if a failed change left it altered.
                m_Mappings[uo].Configuration = md.Config;
                data = m_Mappings[uo];
            }

            //Clear the already added data
            m_Mappings[uo].ClearItems();
            // The CData is rebuilt from the rows in grid order, so deletions, additions and type
            // changes all carry over.
            for (int i = 0; i < m_MapCollection.Count; i++)
            {
                md = m_MapCollection[i];
                if (md == null)
                    continue;

                // DoMap ends up equal to the CanMap of the last non-null row.
                if (!md.CanMap)
                {
                    //No mapping
                    m_Mappings[uo].DoMap = false;
                }
                else
                {
                    //Mapping something
                    m_Mappings[uo].DoMap = true;
                }
                // ETag is stored as the display name paired with the object name.
                m_Mappings[uo].AddItems(md.ObjectName, md.ETag);
            }
        }

        /// <summary>
        /// Displays the new equipment types in the combobox
        /// </summary>
        private void cbEquipmentType_DropDownOpened(object sender, EventArgs e)
        {
            try
            {
                string strOldTag = string.Empty;
                WindowInteropHelper helper = new WindowInteropHelper(this);
                IntPtr h = helper.Handle;
                ComboBox c = (ComboBox)sender;
                object obj = c.DataContext;
                // The combobox sits inside a grid row; its DataContext is the row item, which
                // locates the MapData being edited.
                int selIndex = lstMapping.Items.IndexOf(obj);
                if (selIndex == -1) return;
                MapData md = null;
                if (selIndex < m_MapCollection.Count)
                {
                    md = m_MapCollection[selIndex];
                    strOldTag = md.ETag;
                }
                StringBuilder sbEquipmentType = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
                // Picking a type opens the component selection dialog seeded with the current tag
                // instead of a plain list.
                ComponentSelection cs = new ComponentSelection(h, md.ETag, "Process equipment", "", "", "");
                cs.ShowDialog();
                if (cs.DialogResult.HasValue && cs.DialogResult.Value == true)
                {
                    ReadMenu.do_get_code("", cs.SuperClass, cs.Class, cs.Category, cs.EType, 0, sbEquipmentType);
                    string strType = sbEquipmentType.ToString();
                    // The codes "LIB" and "Y" are rejected with a warning, and the row stays
                    // unchanged.
                    if (string.Compare(strType, "LIB", true) == 0 ||
                        string.Compare(strType, "Y", true) == 0)
                    {
                        string mm = Properties.Resources.MSG_INVALID_MAPPING;
                        if (string.IsNullOrEmpty(mm)) mm = "Cannot map to this equipment type. Please select another mapping.";
                        string wm = Properties.Resources.MSG_WARNING;
                        if (string.IsNullOrEmpty(wm)) wm = "WARNING";
                        MessageBox.Show(mm, wm, MessageBoxButton.OK);
                        return;
                    }
                    if (selIndex < m_MapCollection.Count)
                    {
                        md.EType = sbEquipmentType.ToString();
                        md.EDescr = GetDescription(sbEquipmentType.ToString());
                        md.ETag = cs.EName;
                        string s = string.Empty;
                        // The object name keeps its tag part and gets the new type in the
                        // 14-character column, e.g. "PUMP" padded plus "T1-A" becomes "VALVE"
                        // padded plus "T1-A".
                        s = md.EType.PadRight(14);
                        s += md.ObjectName.Substring(14);
                        md.ObjectName = s;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deletes a mapping.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            int iIndex = lstMapping.SelectedIndex;
            // Nothing happens without a selected row, which also covers Delete pressed with no
            // selection.
            if (iIndex == -1) return;
            string msg = Properties.Resources.MSG_DELETE_MAPPING;
            if (string.IsNullOrEmpty(msg)) msg = "Do you want to delete the mapping?";
            string wrn = Properties.Resources.MSG_WARNING;
            if (string.IsNullOrEmpty(wrn)) wrn = "WARNING";            
            if (MessageBox.Show(msg, wrn, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                MapData md = m_MapCollection[iIndex];
                CData data = m_Mappings[md.UnitOp];
                data.RemoveKey(md.ObjectName);
                m_MapCollection.RemoveAt(iIndex);
                // Removing the last tag marks the unit operation as not mapped and clears its
                // configuration, so btnOk_Click writes _DO_NOT_MAP for it.
                if (data.NKeys() == 0)
                {
                    //No pieces defined --->remove the model
                    md.CanMap = false;
                    m_Mappings[md.UnitOp].DoMap = false;
                    m_Mappings[md.UnitOp].Configuration = "";
                }
            }
        }

        /// <summary>
        /// Adds a new mapping to the collection and the grid.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool bRetVal = true;
                WindowInteropHelper helper = new WindowInteropHelper(this);
                IntPtr h = helper.Handle;
                string suffix = string.Empty;
                UOItem item = (UOItem) lbUnitOp.Items.GetItemAt(lbUnitOp.SelectedIndex);

                // An empty grid skips suffix selection and the new tag gets no suffix; a cancelled
                // suffix dialog aborts the add.
                if (m_MapCollection.Count > 0)
                    bRetVal = DisplaySelectionForm(ref suffix);
                if (!bRetVal) return;

                StringBuilder sb1 = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
                string strType = string.Empty;
                string strTag = string.Empty;
                string strDesc = string.Empty;
                StringBuilder sbTag = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
                ComponentSelection cs = new ComponentSelection(h, "", "", "", "", "");
                cs.ShowDialog();
                if (cs.DialogResult.HasValue && cs.DialogResult.Value == true)
                {
                    ReadMenu.do_get_code("", cs.SuperClass, cs.Class, cs.Category, cs.EType, 0, sb1);
                    strType = sb1.ToString();
                    strDesc = GetDescription(sb1.ToString());
                    if (string.Compare(strType, "LIB", true) == 0 ||
                        string.Compare(strType, "Y", true) == 0)
                    {
                        string mm = Properties.Resources.MSG_INVALID_MAPPING;
                        if (string.IsNullOrEmpty(mm)) mm = "Cannot map to this equipment type. Please select another mapping.";
                        string wm = Properties.Resources.MSG_WARNING;
                        if (string.IsNullOrEmpty(wm)) wm = "WARNING";
                        MessageBox.Show(mm, wm, MessageBoxButton.OK);
                        return;
                    }
                    //This is not a library tag, so add this equipment 
                    strTag = cs.EName;
                    // The object name uses the same layout as stored tags: type padded to 14, the
                    // chosen name, then "-suffix" when one was picked.
                    sbTag.Append(strType.PadRight(14));
                    sbTag.Append(strTag);
                    if (string.Compare(suffix, "") != 0)
                    {
                        sbTag.Append('-');
                        sbTag.Append(suffix);
                    }
                    //Make  a new entry in the collection
                    MapData m = new MapData(strType, strTag, strDesc);
                    // The row takes the configuration text shown in the combobox, which
                    // LoadPrevCollection later copies into the CData.
                    m.Config = cbConfig.Text;
                    m.UnitOp = item.Id;
                    m.ObjectName = sbTag.ToString();
                    m.Suffix = suffix;
                    m.CanMap = true;
                    m_MapCollection.Add(m);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the collections for all unitops and populates the models mapped.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string strCfg = string.Empty;
            try
            {
                // The rows of the unit operation on screen are merged into m_Mappings first,
                // otherwise their edits would not be written.
                LoadPrevCollection();                
                // The display-name section is dealt with before any entry is written into it in
                // the loop.
                if (DllFuncs._ic_ld_27(m_strMapFile, "Mapped Display Names") == 0)
                    DllFuncs._ic_ld_20(m_strMapFile, "Mapped Display Names", "");

                StringBuilder sbm = new StringBuilder(CConstants.BUF_SIZE);
                StringBuilder sbd = new StringBuilder(CConstants.BUF_SIZE);
                
                foreach (string s in m_Mappings.Keys)
                {
                    // Unit operations with mapping off get the _DO_NOT_MAP marker in both
                    // sections, replacing any tags.
                    if (!m_Mappings[s].DoMap)
                    {
                        //Erase all tags
                        DllFuncs._ic_ld_17(m_strMapFile, "Mapped Models (Source-ICARUS)", s, "_DO_NOT_MAP");
                        DllFuncs._ic_ld_17(m_strMapFile, "Mapped Display Names", s, "_DO_NOT_MAP");
                    }
                    else
                    {
                        //Copy the ETypes and display names
                        string s1 = string.Empty;
                        sbm.Clear();
                        sbd.Clear();
                        strCfg = m_Mappings[s].Configuration;
                        // A configuration name goes first in the model section, which LoadData
                        // relies on when it strips the first line for configuration models.
                        if (strCfg != null && string.Compare(strCfg, "") != 0)
                        {
                            sbm.Append(strCfg);
                            sbm.Append("\n");
                        }
                        string[] keys = m_Mappings[s].GetKeys();
                        for (int i = 0; i < keys.Count(); i++)
                        {
                            sbm.Append(keys[i]);
                            if (!(i == keys.Count() - 1))
                                sbm.Append("\n");
                        }
                        string[] disp = m_Mappings[s].GetValues();
                        for (int i = 0; i < disp.Count(); i++)
                        {
                            // Each display-name line reuses the 14-character type column of the
                            // matching key, e.g. "PUMP" padded plus "Tower 1-A". This assumes
                            // GetValues returns at least as many entries as GetKeys.
                            s1 = keys[i].Substring(0, 14) + disp[i];
                            sbd.Append(s1);
                            if (!(i == disp.Count() - 1))
                                sbd.Append("\n");
                        }
                        DllFuncs._ic_ld_17(m_strMapFile, "Mapped Models (Source-ICARUS)", s, sbm.ToString());
                        DllFuncs._ic_ld_17(m_strMapFile, "Mapped Display Names", s, sbd.ToString());
                    }
                }
                sbm = null;
                sbd = null;
                // Any exception during writing yields false instead, and the form still cleans up
                // and closes.
                DialogResult = true;
            }
            catch (Exception)
            {
                DialogResult = false;
            }
            // CleanUp runs on both paths, so MapCollection is null after the dialog closes.
            CleanUp();
            this.Close(); 
        }

        /// <summary>
        /// Closes the form with no changes written to the file.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CleanUp();
            DialogResult = false;
            this.Close(); 
        }

        /// <summary>
        /// Clears the globals.
        /// </summary>
        private void CleanUp()
        {
            // Nulls every shared collection; any handler running after this would find them null.
            m_MapCollection.Clear();
            m_MapCollection = null;
            m_Mappings.Clear();
            m_Mappings = null;
            m_lstsource.Clear();
            m_lstsource = null;
            m_unitops.Clear();
            m_unitops = null;
            m_ConfigList.Clear();
            m_ConfigList = null;
        }

        /// <summary>
        /// Create a colection for images.
        /// </summary>
        private void CreateImageDictionary()
        {
            m_ImgDictionary = new Dictionary<string, string>();
            // Keys must match the configuration names exactly, including spacing and trailing
            // periods, or no image is shown.
            m_ImgDictionary["SprayCond Config1 w/Circ"] = "SprayCondConfig1wCirc.PNG";
            m_ImgDictionary["SprayCond Config2 w/Circ"] = "SprayCondConfig2wCirc.PNG";
            m_ImgDictionary["Standard - Split Total w/Circ."] = "StandardSplitTotalwCirc.PNG";
            m_ImgDictionary["Standard - Split Total"] = "StandardSplitTotal.PNG";
            m_ImgDictionary["Standard - Split"] = "StandardSplit.PNG";
            m_ImgDictionary["Standard - Total w/Circ."] = "StandardTotalwCirc.PNG";
            m_ImgDictionary["Standard - Single"] = "StandardSingle.PNG";
            m_ImgDictionary["Full - Split w/Circ."] = "FullSplitwCirc.PNG";
            m_ImgDictionary["Full - Split"] = "FullSplit.PNG";
            m_ImgDictionary["Full - Single w/Circ."] = "FullSinglewCirc.PNG";
            m_ImgDictionary["Full - Single"] = "FullSingle.PNG";
            m_ImgDictionary["Standard - Total"] = "StandardTotal.PNG";

        }

        /// <summary>
        /// Displays the unused suffixes for a new tag group
        /// </summary>
        private bool DisplaySelectionForm(ref string strSuffix)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            IntPtr h = helper.Handle;
            // This is only called when the grid has rows, so m_MapCollection[0] exists.
            MapData md = m_MapCollection[0];
            bool bRet = true;
            // Without a configuration the suffix dialog is skipped, and true is returned with an
            // empty suffix.
            if (md != null &&
                string.Compare(md.Config, "") != 0)
            {
                //If a configuration(tower) type is selected, then all suffixes are taken(as there needs to be 
                //24 or 25 pieces mapped)the suffix window is displayed only for all others.
                StringBuilder sbConfigTags = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
                DllFuncs._ic_ld_10(m_strConfigFile, md.Config, "Equipment Display Name", sbConfigTags, "");
                string[] strTags = sbConfigTags.ToString().Split('\n');
                StringBuilder sbUnassignedSuffixes = new StringBuilder(CConstants.NUM_SLOTS_SIZE);
                bool bValid = true;
                foreach (string s in strTags)
                {
                    bValid = true;
                    foreach (MapData m in m_MapCollection)
                    {
                        // A configuration tag counts as used when any row's suffix equals it,
                        // ignoring case.
                        if (string.Compare(s, m.Suffix, true) == 0)
                        {
                            bValid = false;
                            break;
                        }
                    }
                    if (bValid)
                    {
                        sbUnassignedSuffixes.Append(s);
                        sbUnassignedSuffixes.Append("\n");
                    }
                }
                // Length above 1 means at least one non-empty unused suffix plus its newline; when
                // all are used, true is returned with no suffix.
                if (sbUnassignedSuffixes.Length > 1)
                {
                    SelectionForm sf = new SelectionForm(h, sbUnassignedSuffixes.ToString());
                    sf.ShowDialog();
                    if (sf.DialogResult.HasValue && sf.DialogResult.Value == true)
                    {
                        strSuffix = sf.Selection;
                    }
                    else
                        bRet = false;
                }
            }
            return bRet;
        }

        private void imgConfig_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            if (img != null )
            {
                BitmapImage bi = (BitmapImage)img.Source;
                if (bi != null)
                {
                    // The image name is the text after the last '/', e.g. "FullSplit.PNG" from the
                    // pack URI built in LoadMappings.
                    string strUriSource = bi.UriSource.ToString();
                    int k = strUriSource.LastIndexOf('/');
                    if (k > -1)
                    {
                        string imgName = strUriSource.Substring(k + 1);
                        ImageViewer iv = new ImageViewer(imgName, bi);
                        iv.ShowDialog();
                    }
                }
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Delete goes through the same confirmation as the delete button.
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                btnDelete_Click(sender, e);
            }
        }

        private void OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            if (lstMapping.SelectedIndex == -1) return;
            // ContainerFromIndex gives null when the selected row has no generated container, and
            // then the selection is left as it is.
            ListViewItem lvItem = lstMapping.ItemContainerGenerator.ContainerFromIndex(lstMapping.SelectedIndex) as ListViewItem;
            if (lvItem != null)
            {
                lvItem.IsSelected = false;
            }
        }

    }//class
}//namespace
