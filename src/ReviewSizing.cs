/*
 * A modal WPF dialog that lists equipment read through ReadMenu and lets the user pick, order, add
 * and delete sizing models for each piece of equipment's active configuration. LoadData fills
 * m_List once, before the controls are built, and records each display name's object id in
 * m_ObjDispMap. Selecting an equipment row swaps SizingCollection to that equipment's model list,
 * and the sizing buttons edit that list in place. OK runs SaveData, which writes every equipment's
 * configuration, model order and check flags back through ReadMenu. Open shows the dialog and
 * calls CleanUp whichever button closed it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Interop;

namespace WPFMapForms
{
    /// <summary>
    /// Interaction logic for ReviewSizing.xaml
    /// </summary>
    public partial class ReviewSizing : Window, INotifyPropertyChanged
    {
        private ObservableCollection<Equipment> m_List;
        private ObservableCollection<CustomModel> m_SizingList;
        /// <summary>
        /// Maps each equipment's display name, as built in LoadData, to the object id that ReadMenu
        /// calls expect.
        /// </summary>
        private Dictionary<string, string> m_ObjDispMap;
        private IntPtr m_ObjPtr;

        // Keep a reference of previous equipment because we need to save data for the previous equipment when there is a new selection made. 
        // But oberservableCollection has already changed to reflect the selected equipment's collection. 
        // Therefore store collection of the prev selected equipment.
        private Equipment m_prevEquipment;
        public event PropertyChangedEventHandler PropertyChanged;

        public ReviewSizing(IntPtr parent, IntPtr p)
        {
            Localization.ApplyAspenLanguageSelection();
            // Initialize list and datamap
            m_List = new ObservableCollection<Equipment>();
            m_SizingList = new ObservableCollection<CustomModel>();
            m_ObjDispMap = new Dictionary<string, string>();
            m_prevEquipment = null;
            m_ObjPtr = p;

            // First load data
            LoadData();

            // Bind data
            InitializeComponent();

            // Set owner
            WindowInteropHelper wih = new WindowInteropHelper(this);
            // Makes the native parent window the owner of this WPF window.
            wih.Owner = parent;

            // Select default item on the left panel
            lbEquipment.SelectedIndex = 0;
        }
        public ObservableCollection<Equipment> EquipCollection { get { return m_List; } }
        public ObservableCollection<CustomModel> SizingCollection
        {
            get { return m_SizingList; }
            // Raises PropertyChanged so the bound sizing list shows the newly assigned collection.
            set
            {
                m_SizingList = value;
                OnPropertyChanged("SizingCollection");
            }
        }
        public bool Open()
        {
            this.ShowDialog();
            // Returns true only when OK set DialogResult. CleanUp runs on both paths. After Cancel
            // it has already run, so the second call finds the fields null and does nothing.
            if (DialogResult.HasValue && DialogResult.Value)
            {
                CleanUp();
                return true;
            }
            else
            {
                CleanUp();
                return false;
            }
        }
        private void LoadData()
        {
            StringBuilder sbEqps = new StringBuilder(CConstants.BUF_SIZE);
            StringBuilder sbEqpIds = new StringBuilder(CConstants.BUF_SIZE);
            // Returns the number of characters it needs. If that exceeds BUF_SIZE, both buffers
            // grow to that count plus 10 and the call is repeated.
            int charsNeeded = ReadMenu.GetEquipmentList(m_ObjPtr, CConstants.BUF_SIZE, sbEqps, sbEqpIds);
            if (charsNeeded > CConstants.BUF_SIZE)
            {
                sbEqps.Capacity = charsNeeded + 10; // Increase buffer size
                sbEqpIds.Capacity = charsNeeded + 10;
                charsNeeded = ReadMenu.GetEquipmentList(m_ObjPtr, sbEqpIds.Capacity, sbEqps, sbEqpIds);
            }
            if (sbEqps.Length == 0 || sbEqpIds.Length == 0)
                return;
            // The two newline-separated lists are paired by position: line i of the ids belongs to
            // line i of the display names.
            string[] Eqps = sbEqps.ToString().Split('\n');
            string[] EqpIds = sbEqpIds.ToString().Split('\n');

            StringBuilder sb = new StringBuilder();
          
            for (int i = 0; i < Eqps.Length; i++)
            {
                string strEqp = Eqps[i];
                Equipment equipment = new Equipment();
                // When the display line starts with the id in a 14-char field, it is rebuilt as
                // name(id). For example, "E-101" padded to 14 chars and then "Pump A" becomes
                // "Pump A(E-101)". A shorter line is kept as it is.
                if (strEqp.Length >= 14 && string.Compare(Eqps[i], 0, EqpIds[i], 0, 14, true) == 0)
                {
                    sb.Append(strEqp.Substring(14).Trim());
                    sb.Append('(');
                    sb.Append(strEqp.Substring(0, 14).Trim());
                    sb.Append(')');
                }
                else
                    sb.Append(strEqp);
                equipment.EName = sb.ToString();
                sb.Remove(0, sb.Length);

                // Add eqpname to object id in data mapper
                m_ObjDispMap.Add(equipment.EName, EqpIds[i]);

                // Get active configuration
                StringBuilder sbActiveConfig = new StringBuilder(2 * 1024);
                ReadMenu.GetActiveConfiguration(m_ObjPtr, EqpIds[i], sbActiveConfig);
                string[] Configs = sbActiveConfig.ToString().Split('\n');
                // Only the first line of the reply is used as the active configuration. When it is
                // empty, the equipment is still listed, but with no models and no Config.
                string active = Configs[0];

                if (string.Compare(active, "") != 0)
                {
                    equipment.Config = active;

                    StringBuilder sbJustModel = new StringBuilder(2 * 1024);
                    StringBuilder sbIndicatorList = new StringBuilder(2 * 1024);
                    // Retrieve the list of models associated with this particular combination of equipment and configuration.
                    // Retrieve the list of indicator as well
                    ReadMenu.GetSizingSelectionList(m_ObjPtr, EqpIds[i], active, sbJustModel, sbIndicatorList);
                    string[] Models = sbJustModel.ToString().Split('\n');
                    string[] Indicators = sbIndicatorList.ToString().Split('\n');
                    int j = 0;
                    
                    foreach (string strRow in Models)
                    {
                        CustomModel custommodel = new CustomModel();
                        custommodel.ModelName = strRow;
                        // Models and indicators are paired by position, so each model line needs
                        // an indicator line at the same index. "True" in any case checks the model
                        // and enables its checkbox. Any other value leaves the model unchecked and
                        // IsCheckboxEnabled at its default.
                        if (string.Compare(Indicators[j], "True", true) == 0)
                        {
                            custommodel.IsChecked = true;
                            custommodel.IsCheckboxEnabled = true;
                        }
                        else
                        {
                            custommodel.IsChecked = false;
                        }
                        equipment.CustomModelCollection.Add(custommodel);
                        j++;
                    }
                }
                m_List.Add(equipment);
                sbActiveConfig = null;
            }
            sbEqps = null;
            sbEqpIds = null;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            SaveData();
            base.DialogResult = true;
            Close();
        }
        private void SaveData()
        {
            StringBuilder sbEqpName = new StringBuilder(512);
            StringBuilder sbConfig = new StringBuilder(512);
            StringBuilder sbJustModels = new StringBuilder(2 * 1024);
            StringBuilder sbIndicators = new StringBuilder(2 * 1024);

            foreach (Equipment e in m_List)
            {
                // Save to active.cfg 
                sbEqpName.Append(m_ObjDispMap[e.EName]);
                sbConfig.Append(e.Config);

                // Equipment with no active configuration is skipped entirely, so nothing is
                // written for it.
                if (sbConfig.Length > 0)
                {
                    ReadMenu.SetActiveConfiguration(m_ObjPtr, sbEqpName.ToString(), sbConfig.ToString());
                    foreach (CustomModel data in e.CustomModelCollection)
                    {
                        // Builds newline-terminated parallel lists. For example, model A checked
                        // and model B unchecked give "A\nB\n" and "True\nFalse\n".
                        sbJustModels.Append(data.ModelName);
                        sbJustModels.Append('\n');
                        if (data.IsChecked)
                            sbIndicators.Append("True");
                        else
                            sbIndicators.Append("False");
                        sbIndicators.Append('\n');
                    }
                    ReadMenu.CommitSizeSelectionObjects(m_ObjPtr, sbEqpName.ToString(), sbConfig.ToString(), sbJustModels.ToString());
                    ReadMenu.CommitDisplayIndicators(m_ObjPtr, sbEqpName.ToString(), sbJustModels.ToString(), sbIndicators.ToString());
                }
                // All four builders are emptied after each equipment so no text carries over to
                // the next one.
                sbJustModels.Remove(0, sbJustModels.Length);
                sbConfig.Remove(0, sbConfig.Length);
                sbEqpName.Remove(0, sbEqpName.Length);
                sbIndicators.Remove(0, sbIndicators.Length);
            }           
        }
        private void CleanUp()
        {
            // Cleanup collection
            if (m_SizingList != null)
            {
                m_SizingList.Clear();
                m_SizingList = null;
            }
            if (m_List != null)
            {
                foreach (Equipment e in m_List)
                {
                    e.Clean();
                }
                m_List.Clear();
                m_List = null;
            }
            if (m_ObjDispMap != null)
            {
                m_ObjDispMap.Clear();
                m_ObjDispMap = null;
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CleanUp();
            base.DialogResult = false;
            Close();
        }
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            StringBuilder sbPath = new StringBuilder(512);
            // Reads the custom models directory into a 512-character buffer. The file dialog
            // starts there and is owned by this window's handle.
            ReadMenu.IcRegGetInstallDir("APICustomModelsDir", sbPath, 512);
            WindowInteropHelper wih = new WindowInteropHelper(this);
            IntPtr hWnd = wih.Handle;
            FileSelectionForm fsform = new FileSelectionForm(hWnd, sbPath.ToString());
            if (fsform.Open())
            {
                // Add this file name to the sizing method list for the selected equipment
                AddCustomModel(fsform.SelFile);
            }
            fsform = null;
        }
        private void AddCustomModel(string strFile)
        {
            int index = lbEquipment.SelectedIndex;
            if (index == -1)
                return;
            // The selected equipment row index is also its index in m_List.
            Equipment equipment = m_List.ElementAt(index);

            CustomModel cm = new CustomModel();
            cm.ModelName = strFile;
            cm.IsChecked = false;
            cm.IsCheckboxEnabled = true;
            equipment.CustomModelCollection.Add(cm);
            // Reassigning the same collection raises PropertyChanged so the list refreshes.
            SizingCollection = equipment.CustomModelCollection;
        }
        private void btnDelete_Click(object sender, RoutedEventArgs args)
        {
            int index = lbEquipment.SelectedIndex;
            int rowIndex = lstSizing.SelectedIndex;
            // Row 0 can never be deleted. A rowIndex below 1 returns before the confirmation is
            // shown.
            if (index == -1 || rowIndex < 1)
                return;

            string message = Properties.Resources.MSG_DELETE_SIZING_METHOD;
            // Falls back to built-in English text when a resource string is empty.
            if (string.IsNullOrEmpty(message))
                message = "Do you want to delete the sizing method?";
            string caption = Properties.Resources.MSG_DELETE_CONFRIMATION;
            if (string.IsNullOrEmpty(caption))
                caption = "Delete Confirmation";

            if (System.Windows.MessageBox.Show(message, caption, MessageBoxButton.OKCancel,
                MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                Equipment e = m_List.ElementAt(index);
                e.CustomModelCollection.RemoveAt(rowIndex);
            }
        }
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler hd = PropertyChanged;
            if (hd != null)
            {
                hd(this, new PropertyChangedEventArgs(name));
            }
        }
        private void lbEquipment_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            Equipment e = m_prevEquipment;
            SaveCollection(e);
            int index = lbEquipment.SelectedIndex;
            if (index == -1)
                return;
            e = m_List.ElementAt(index);
            SizingCollection = e.CustomModelCollection;
        }
        /// <summary>
        /// With a null equipment it returns at once and leaves every list unchanged.
        /// </summary>
        private void SaveCollection(Equipment e)
        {
            if (e == null)
                return;

            // Remove items from the collection
            e.CustomModelCollection.Clear();
            // The equipment's list becomes whatever SizingCollection refers to when this runs.
            // That is why lbEquipment_SelectionChanged calls this before it reassigns
            // SizingCollection.
            e.CustomModelCollection = this.SizingCollection;
        }
        /// <summary>
        /// Handles both Checked and Unchecked. Clicking a checkbox need not select its row, so the
        /// row is found from the checkbox's DataContext.
        /// </summary>
        private void chkExcel_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            object item = checkbox.DataContext;
            // The row's position in the list's items is used as the index into m_SizingList, so
            // both must be in the same order. An item not found returns without changes.
            int index = lstSizing.Items.IndexOf(item);
            if (index == -1)
            {
                return;
            }
            var model = m_SizingList.ElementAt(index);
            model.IsChecked = checkbox.IsChecked.Value;
        }
        private void btnMovedown_Click(object sender, RoutedEventArgs e)
        {
            int RowIndex = lstSizing.SelectedIndex;
            int EqpIndex = lbEquipment.SelectedIndex;
            if (EqpIndex == -1)
                return;
            if (RowIndex == -1 || RowIndex == 0)
                return;
            Equipment currentEqp = m_List.ElementAt(EqpIndex);
            // Row 0 stays first and the last row cannot move down. For example, with 4 rows,
            // RowIndex 3 returns and RowIndex 2 moves to 3.
            if (RowIndex >= (currentEqp.CustomModelCollection.Count - 1))
                return;

            currentEqp.CustomModelCollection.Move(RowIndex, RowIndex + 1);
        }
        private void btnMoveup_Click(object sender, RoutedEventArgs e)
        {
            int RowIndex = lstSizing.SelectedIndex;
            int EqpIndex = lbEquipment.SelectedIndex;
            if (EqpIndex == -1)
                return;
            if (RowIndex == -1 || RowIndex == 0)
                return;
            // Row 1 cannot move up, so nothing is ever placed above row 0.
            if (RowIndex <= 1)
                return;

            Equipment currentEqp = m_List.ElementAt(EqpIndex);

            currentEqp.CustomModelCollection.Move(RowIndex, RowIndex - 1);
        }
        private void lstSizing_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = lstSizing.SelectedIndex;
            if (index == -1)
                return;
            // Row 0 is fixed, so delete and both move buttons are disabled while it is selected.
            // An empty selection leaves the buttons as they were.
            if (index == 0)
            {
                this.btnDelete.IsEnabled = false;
                this.btnUp.IsEnabled = false;
                this.btnDown.IsEnabled = false;
            }
            else
            {
                this.btnDelete.IsEnabled = true;
                this.btnUp.IsEnabled = true;
                this.btnDown.IsEnabled = true;
            }
        }
    }
}
