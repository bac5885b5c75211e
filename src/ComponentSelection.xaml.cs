using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace WPFMapForms
{
    /// <summary>
    /// Equipment selection
    /// </summary>
    public partial class ComponentSelection : Window
    {
        /// <summary>
        /// Four steps of equipment selection
        /// </summary>
        private enum Levels { NONE = 0, SUP_CLASS, CLASS, CATEGORY, TYPE };

        /// <summary>
        /// Current equipment selection level
        /// </summary>
        Levels m_nLevel;

        /// <summary>
        /// Gets and sets the super class
        /// </summary>
        public string SuperClass { get; set; }

        /// <summary>
        /// Gets and sets the class
        /// </summary>
        public string Class { get; set; }

        /// <summary>
        /// Gets and sets the Category
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets and sets the type
        /// </summary>
        public string EType { get; set; }

        /// <summary>
        /// Gets and sets the equipment name
        /// </summary>
        public string EName { get; set; }

        /// <summary>
        /// A boolean to check the selected item is a leaf
        /// </summary>
        private bool isLeaf { get; set; }

        /// <summary>
        /// Selection list
        /// </summary>
        ObservableCollection<CategoryNameType> selectionList;

        /// <summary>
        /// Constructor that takes the super class, class, category, type of the equipment name
        /// </summary>
        /// <param name="hParent">owner window handle</param>
        /// <param name="strName">equipment name</param>
        /// <param name="strSuperClass">super class</param>
        /// <param name="strClass">class</param>
        /// <param name="strCategory">category</param>
        /// <param name="strType">type</param>
        public ComponentSelection(IntPtr hParent, string strName, string strSuperClass, string strClass, string strCategory, string strType)
        {
            // Must run before InitializeComponent so the XAML and resource strings load in the
            // chosen culture.
            Localization.ApplyAspenLanguageSelection();

            // Init resets all four levels to empty before the arguments are assigned; the Length
            // checks below rely on none of them being null.
            Init();
            this.SuperClass = strSuperClass;
            this.Class = strClass;
            this.Category = strCategory;
            this.EType = strType;
            InitializeComponent();
            var wih = new System.Windows.Interop.WindowInteropHelper(this);
            // Makes the native window hParent the owner, so CenterOwner and modality relate to it.
            wih.Owner = hParent;

            // A null strName also differs from "", so null would be assigned to Text.
            if (string.Compare(strName, "") != 0)
                this.txtName.Text = strName;

            // The deepest non-empty argument sets the starting level, but LoadList below
            // recomputes m_nLevel from the same fields.
            if (EType.Length != 0)
                m_nLevel = Levels.TYPE;
            else if (Category.Length != 0)
                m_nLevel = Levels.CATEGORY;
            else if (Class.Length != 0)
                m_nLevel = Levels.CLASS;
            else if (SuperClass.Length != 0)
                m_nLevel = Levels.SUP_CLASS;
            else
                m_nLevel = Levels.NONE;
            InitComponents();
        }

        /// <summary>
        /// Initialize the control
        /// </summary>
        private void Init()
        {
            this.SuperClass = string.Empty;
            this.Class = string.Empty;
            this.Category = string.Empty;
            this.EType = string.Empty;

            m_nLevel = Levels.NONE;
            isLeaf = false;

            selectionList = new ObservableCollection<CategoryNameType>();

        }

        /// <summary>
        /// Initilize the list of selections for equipment
        /// </summary>
        private void InitComponents()
        {
            LoadList();
            InitComponentsDisplay();
            // Preselects the given type, or else the first entry, so that OK works without the
            // user clicking the list first.
            lbType.SelectedIndex = FindCategoryTypeName(EType);
        }

        /// <summary>
        /// Specify the tree structure of equipment selection
        /// </summary>
        private void InitComponentsDisplay()
        {
            // The level decides which breadcrumb buttons and labels are shown. TYPE leaves the
            // visibility of the last state unchanged.
            switch (m_nLevel)
            {
                case Levels.NONE:
                    btnSuperClass.Visibility = Visibility.Hidden;
                    btnCategory.Visibility = Visibility.Hidden;
                    btnClass.Visibility = Visibility.Hidden;
                    txtSuperClass.Visibility = Visibility.Hidden;
                    txtCategory.Visibility = Visibility.Hidden;
                    txtClass.Visibility = Visibility.Hidden;
                    break;
                case Levels.SUP_CLASS:
                    if (SuperClass.Length > 0)
                        txtSuperClass.Text = SuperClass;
                    btnSuperClass.Visibility = Visibility.Visible;
                    btnCategory.Visibility = Visibility.Hidden;
                    btnClass.Visibility = Visibility.Hidden;
                    txtSuperClass.Visibility = Visibility.Visible;
                    txtCategory.Visibility = Visibility.Hidden;
                    txtClass.Visibility = Visibility.Hidden;
                    break;
                case Levels.CLASS:
                    if (SuperClass.Length > 0)
                        txtSuperClass.Text = SuperClass;
                    if (Class.Length > 0)
                        txtClass.Text = Class;
                    btnSuperClass.Visibility = Visibility.Visible;
                    btnClass.Visibility = Visibility.Visible;
                    btnCategory.Visibility = Visibility.Hidden;
                    txtClass.Visibility = Visibility.Visible;
                    txtSuperClass.Visibility = Visibility.Visible;
                    txtCategory.Visibility = Visibility.Hidden;
                    break;
                case Levels.CATEGORY:
                    if (SuperClass.Length > 0)
                        txtSuperClass.Text = SuperClass;
                    if (Class.Length > 0)
                        txtClass.Text = Class;
                    if (Category.Length > 0)
                        txtCategory.Text = Category;
                    btnClass.Visibility = Visibility.Visible;
                    btnCategory.Visibility = Visibility.Visible;
                    btnSuperClass.Visibility = Visibility.Visible;
                    txtClass.Visibility = Visibility.Visible;
                    txtCategory.Visibility = Visibility.Visible;
                    txtSuperClass.Visibility = Visibility.Visible;
                    break;
                case Levels.TYPE:
                    break;
                // Reached only for values outside the enum; it disables the buttons, whereas the
                // other cases only change visibility.
                default:
                    this.btnCategory.IsEnabled = false;
                    this.btnSuperClass.IsEnabled = false;
                    this.btnClass.IsEnabled = false;
                    break;
            }
        }

        /// <summary>
        /// Load the list of components according to the selection process
        /// </summary>
        private void LoadList()
        {
            // 2048 characters is the capacity get_menu is allowed to fill for one menu.
            StringBuilder sb = new StringBuilder(2048);
            if (SuperClass.Length == 0)
            {
                // The top level comes from the fixed constant list, not from the native menu, and
                // it ends with "\n", so Split produces a trailing empty entry that
                // BindListToControl skips.
                sb.Append(CConstants.SUPER_CLASSES_SET);
                m_nLevel = Levels.NONE;
            }
            else
            {
                if (Class.Length == 0)
                {
                    ReadMenu.get_menu(SuperClass, 1, sb);
                    m_nLevel = Levels.SUP_CLASS;
                }
                else
                {
                    if (Category.Length == 0)
                    {
                        ReadMenu.get_menu(Class, 2, sb);
                        m_nLevel = Levels.CLASS;
                    }
                    else
                    {
                        // When EType is set and the list is filled, sb stays empty, so
                        // BindListToControl marks a leaf and the list keeps its contents. A type
                        // given to the constructor shows the category's list.
                        if (EType.Length == 0 || selectionList.Count == 0)
                        {
                            ReadMenu.get_menu(Category, 3, sb);
                            m_nLevel = Levels.CATEGORY;
                        }
                    }
                }
            }
            BindListToControl(sb);
        }

        /// <summary>
        /// Bind the string builder object to the equipment selection control
        /// </summary>
        /// <param name="sb">populate sb</param>
        private void BindListToControl(StringBuilder sb)
        {
            bool bSplitType = false;

            if (m_nLevel == Levels.SUP_CLASS)
            {
                // Only class lists (the list shown at SUP_CLASS) split "name(type)" entries into
                // two columns.
                bSplitType = true;
            }

            string[] StrArray = sb.ToString().Split(new char[] { '\n' });
            int i = -1;
            isLeaf = false;
            // An empty buffer, or a first entry "*", means the chosen item has no children. In
            // that case the current list is kept, not cleared.
            if (sb.Length < 1 || StrArray.Length < 1 || string.Compare(StrArray[0], "*") == 0)
            {
                isLeaf = true;
            }
            else
            {
                selectionList.Clear();
                foreach (string s in StrArray)
                {
                    if (string.Compare(s, "") == 0)
                        continue;
                    CategoryNameType c = new CategoryNameType();
                    i = s.IndexOf('(');
                    if (bSplitType)
                    {
                        if (i != -1)
                        {
                            // For example, "Pump(CENTRIF)" becomes the name "Pump" and the type
                            // "(CENTRIF)", so the parenthesis stays with the type.
                            c.CategoryName = s.Substring(0, i);
                            c.CategoryType = s.Substring(i);
                        }
                        else
                        {
                            c.CategoryName = s.Substring(0);
                            c.CategoryType = string.Empty;
                        }
                    }
                    else
                    {
                        c.CategoryName = s.Substring(0);
                        c.CategoryType = string.Empty;
                    }
                    selectionList.Add(c);
                }
                // Assigned on every load; selectionList is the same instance, so the binding keeps
                // working.
                this.lbType.ItemsSource = selectionList;
            }
        }

        /// <summary>
        /// Set the level type of a selected object in the ilst
        /// </summary>
        /// <param name="curLevel">current level</param>
        /// <param name="s">object type</param>
        private void SetLevelType(Levels curLevel, string s)
        {
            // Setting a level clears every deeper level, so LoadList never pairs a new parent with
            // stale children.
            switch (curLevel)
            {
                case Levels.SUP_CLASS:
                    SuperClass = s;
                    Class = "";
                    Category = "";
                    EType = "";
                    break;
                case Levels.CLASS:
                    Class = s;
                    Category = "";
                    EType = "";
                    break;
                case Levels.CATEGORY:
                    Category = s;
                    EType = "";
                    break;
                case Levels.TYPE:
                    EType = s;
                    break;
                default:
                    SuperClass = "";
                    Class = "";
                    Category = "";
                    EType = "";
                    break;
            }
        }

        /// <summary>
        /// Gets the current level type
        /// </summary>
        /// <param name="curLevel">level type</param>
        /// <returns>return string</returns>
        private string GetLevelType(Levels curLevel)
        {
            string sReturn = string.Empty;
            switch (curLevel)
            {
                case Levels.SUP_CLASS:
                    sReturn = SuperClass;
                    break;
                case Levels.CLASS:
                    sReturn = Class;
                    break;
                case Levels.CATEGORY:
                    sReturn = Category;
                    break;
                case Levels.TYPE:
                    sReturn = EType;
                    break;
            }
            return sReturn;
        }

        /// <summary>
        /// At cancel clicked, this event is fired and the window will be closed
        /// </summary>
        /// <param name="sender">sender obj</param>
        /// <param name="e">routed event args</param>
        
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handle click event on type button
        /// </summary>
        /// <param name="sender">sender obj</param>
        /// <param name="e">routed event args</param>
        private void btn_TypeClick(object sender, RoutedEventArgs e)
        {
            // The Button cast assumes only the breadcrumb buttons are wired to this handler.
            Button btn = (Button)sender;
            int n = VisualTreeHelper.GetChildrenCount(btn.Parent);

            int i = 0;
            Levels clickedLevel = Levels.NONE;
            string s = string.Empty;

            for (int j = 0; j < n; j++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(btn.Parent, j);
                if (v is Button)
                {
                    Button curBtn = (Button)v;
                    i++;
                    if (string.Compare(curBtn.Name, btn.Name, true) == 0)
                    {
                        // The position among sibling buttons decides the level: 1 = All, 2 = super
                        // class, 3 = class, 4 = category. Reordering the buttons in the XAML
                        // changes this mapping.
                        if (i == 2)
                        {
                            clickedLevel = Levels.SUP_CLASS;
                            s = txtSuperClass.Text;
                        }
                        else if (i == 3)
                        {
                            clickedLevel = Levels.CLASS;
                            s = txtClass.Text;
                        }
                        else if (i == 4)
                        {
                            clickedLevel = Levels.CATEGORY;
                            s = txtCategory.Text;
                        }
                        else
                        {
                            clickedLevel = Levels.NONE;
                        }
                        break;
                    }
                }
            }

            // Clicking the level already shown does nothing.
            if (m_nLevel == clickedLevel)
                return;

            // The child value is read before SetLevelType clears it, so the item the user came
            // from can be reselected in the reloaded list.
            string strChild = GetLevelType(clickedLevel + 1);
            SetLevelType(clickedLevel, s);
            LoadList();

            // Set after LoadList, because LoadList assigns its own level.
            m_nLevel = clickedLevel;
            InitComponentsDisplay();
            this.lbType.SelectedIndex = FindCategoryTypeName(strChild);
        }

        /// <summary>
        /// Change the display of the equipment selection control 
        /// </summary>
        /// <param name="sender">sender obj</param>
        /// <param name="e">mouse event args</param>
        private void lbType_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The level one deeper than the current one, which the double-clicked item fills.
            Levels nextLevel = m_nLevel + 1;
            Levels currLevel = m_nLevel;

            string s = string.Empty;
            string strCurrent = string.Empty;
            if (!(lbType.SelectedItem is CategoryNameType))
                return;

            CategoryNameType c;
            c = (CategoryNameType)lbType.SelectedItem;

            s = c.CategoryName;
            // Rejoins name and type, for example "Pump" + "(CENTRIF)", to the text get_menu
            // returned.
            if (string.Compare(c.CategoryType, "") != 0)
                s += c.CategoryType;

            // The current value is saved so it can be restored if the chosen item turns out to be
            // a leaf.
            strCurrent = GetLevelType(m_nLevel);

            SetLevelType(nextLevel, s);
            LoadList();

            if (!isLeaf)
            {
                m_nLevel = nextLevel;
                InitComponentsDisplay();
                this.lbType.SelectedIndex = 0;
            }
            else
            {
                // On a leaf the list and level stay as they were. The deeper field was filled by
                // SetLevelType above, so only the current level is restored.
                SetLevelType(currLevel, strCurrent);
                m_nLevel = currLevel;
            }
        }

        /// <summary>
        /// Handle button ok click
        /// </summary>
        /// <param name="sender">sender obj</param>
        /// <param name="e">routed event args</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string s;
            if (!isLeaf)
            {
                // Works like a double-click to descend. If the item has children, the dialog stays
                // open showing them.
                lbType_DoubleClick(sender, null);
                if (!isLeaf) return;
            }

            // Cast without a check: this needs a selected item, which the preselection normally
            // provides.
            s = ((CategoryNameType)lbType.SelectedItem).CategoryName;
            // Stores the leaf name in the field one level below m_nLevel, the same slot a
            // double-click would fill.
            switch (m_nLevel)
            {
                case Levels.NONE:
                    SuperClass = s;
                    break;
                case Levels.SUP_CLASS:
                    Class = s;
                    break;
                case Levels.CLASS:
                    Category = s;
                    break;
                case Levels.CATEGORY:
                    EType = s;
                    break;
                case Levels.TYPE:
                    break;
            }

            // An empty name, or one of only spaces, is refused.
            if (string.Compare(txtName.Text.Trim(), "") == 0)
            {
                string strResource = Properties.Resources.MSG_SPECIFY_NAME;
                if (string.IsNullOrEmpty(strResource))
                    strResource = "Please specify a name";

                MessageBox.Show(strResource);
            }
            else
            {
                EName = txtName.Text.Trim();
                this.DialogResult = true;
                Close();
            }
        }

        /// <summary>
        /// Find the name and type selected
        /// </summary>
        /// <param name="s">object type</param>
        /// <returns>index of the matching item</returns>
        private int FindCategoryTypeName(string s)
        {
            int n = 0;
            if (string.Compare(s, "") != 0)
            {
                // The input is split as in BindListToControl, but only the name part is compared.
                int nleft = s.IndexOf('(');
                CategoryNameType c = new CategoryNameType();
                if (nleft != -1)
                {
                    c.CategoryName = s.Substring(0, nleft);
                    c.CategoryType = s.Substring(nleft);
                }
                else 
                    c.CategoryName = s.Substring(0);
                foreach(CategoryNameType cat in selectionList)
                {
                    if (string.Compare(cat.CategoryName, c.CategoryName) == 0)
                        return n;
                    else
                        n++;
                }
                
            }

            // Falls back to the first entry when nothing matches or s is empty.
            return 0;
        }

        /// <summary>
        /// Handle equipment name text changed
        /// </summary>
        /// <param name="sender">sender obj</param>
        /// <param name="e">text changed event args</param>
        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps EName as typed, untrimmed, even when the dialog is cancelled; btnOK_Click
            // overwrites it with the trimmed text.
            this.EName = txtName.Text;
        }
    }

    /// <summary>
    /// category name class
    /// </summary>
    public class CategoryNameType : IComparer<CategoryNameType>
    {
        /// <summary>
        /// Get or set the category name
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// Get or set the category type
        /// </summary>
        public string CategoryType { get; set; }

        /// <summary>
        /// CompareTo method
        /// </summary>
        /// <param name="obj">obj</param>
        /// <returns>int</returns>
        public int CompareTo(object obj)
        {
            // Not an IComparable implementation; the cast throws if obj is not a CategoryNameType.
            CategoryNameType other;
            other = (CategoryNameType)obj;
            return string.Compare(this.CategoryName, other.CategoryName);
        }

        /// <summary>
        /// Compare method
        /// </summary>
        /// <param name="x">x type</param>
        /// <param name="y">y type</param>
        /// <returns>int</returns>
        public int Compare(CategoryNameType x, CategoryNameType y)
        {
            // Culture-sensitive comparison on the name only; the type is ignored.
            return string.Compare(x.CategoryName, y.CategoryName);
        }
    }
}
