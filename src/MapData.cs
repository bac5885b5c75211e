/*
 * Holds the data behind a WPF mapping form. MapData exposes its tag, type and description as
 * dependency properties, so bindings see changes to them; its other fields are plain properties
 * that raise no notifications. BoolToVisConverter shows an element only when a bound boolean
 * equals the boolean given as the converter parameter. CData wraps a string-to-string dictionary
 * with index-based lookups, where index i means the i-th entry in the dictionary's enumeration
 * order, the same order GetKeys and GetValues return.
 */
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System;
using System.Windows.Controls;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace WPFMapForms
    {
    public class MapData : DependencyObject
        {
        /// <summary>
        /// Each of the three registered properties defaults to null and is assigned by the
        /// constructor, so an instance holds null in one only when null was passed in.
        /// </summary>
        public static readonly DependencyProperty ETagProperty =
            DependencyProperty.Register("ETag", typeof(string), typeof(MapData), new UIPropertyMetadata(null));

        public static readonly DependencyProperty ETypeProperty =
            DependencyProperty.Register("EType", typeof(string), typeof(MapData), new UIPropertyMetadata(null));

        public static readonly DependencyProperty EDescrProperty =
            DependencyProperty.Register("EDescr", typeof(string), typeof(MapData), new UIPropertyMetadata(null));


        public MapData(string type, string tag, string descr)
            {
            EType = type;
            ETag = tag;
            EDescr = descr;
            // CanMap starts true. UnitOp, Config, ObjectName and Suffix are not set here and stay
            // null until assigned.
            CanMap = true;

            }

        public string ETag
            {
            get { return (string)GetValue(ETagProperty); }
            set { SetValue(ETagProperty, value); }

            }
        public string EType
            {
            get { return (string)GetValue(ETypeProperty); }
            set { SetValue(ETypeProperty, value); }

            }
        public string EDescr
            {
            get { return (string)GetValue(EDescrProperty); }
            set { SetValue(EDescrProperty, value); }

            }
        //flowsheet or unit op
        public string UnitOp
            {
            get;
            set;
            }
          public string Config
            {
            get;
            set;
            }
        //category
        public string ObjectName
            {
            get;
            set;
            }
        public string Suffix
            {
            get;
            set;
            }
        public bool CanMap
            {
            get;
            set;
            }
        }

    public class BoolToVisConverter : IValueConverter
        {
        public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
            {
            bool returnvis;
            bool tokenvis;
            // bool.Parse accepts "True" or "False" in any letter case. A missing or other
            // parameter throws, and so does a bound value that is not a boolean at the cast below.
            tokenvis = bool.Parse(parameter as string);
            returnvis = (bool)value;
            // For example, value true with parameter "False" gives Hidden. Hidden keeps the
            // element's layout space, unlike Collapsed.
            return returnvis == tokenvis ? Visibility.Visible : Visibility.Hidden;

            }
        public object ConvertBack(object value, Type targetType, object parameter,
           System.Globalization.CultureInfo culture)
            {
            throw new NotImplementedException();
            }
        }


    public class CData
        {
        /// <summary>
        /// Backing store for every CData method. Keys are unique, so each key maps to exactly one
        /// value.
        /// </summary>
        Dictionary<string, string> m_Container;
        public CData()
            {
            m_Container = new Dictionary<string, string>();
            // DoMap starts true, while Configuration and Model stay null until assigned.
            DoMap = true;
            }
         public string Configuration
            {
            get;
            set;
            }
        public string Model
            {
            get;
            set;
            }
        public bool DoMap
            {
            get;
            set;
           
            }
        public void AddItems(string key, string value)
            {
            // Writing an existing key overwrites its value instead of throwing, so callers may add
            // the same key repeatedly.
            if (m_Container.Keys.Contains(key))
                m_Container[key] = value;
              
              else
                m_Container.Add(key, value);
            }
        public void ClearItems()
            {
            m_Container.Clear();
            }
        public string[] GetKeys()
            {
            // Returns a fresh array sized to the current count, so changing the array does not
            // alter the container.
            string[] dtemp = new string[m_Container.Keys.Count()];
            m_Container.Keys.CopyTo(dtemp, 0);
            return dtemp;
            }
         public string[] GetValues()
            {
            string[] dtemp = new string[m_Container.Values.Count()];
            m_Container.Values.CopyTo(dtemp, 0);
            return dtemp;
            }
        /// <summary>
        /// Finds a key based on a searched index for searching, i.e., ListBox indices
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string FindKey(int index)
            {
            string stemp = string.Empty;
            // Out-of-range indices, including any index on an empty container, yield an empty
            // string rather than throwing.
            if (index <0 ||index>=m_Container.Count())
                return stemp;
            stemp = m_Container.Keys.ElementAt(index);
            return stemp;
            }
        /// <summary>
        /// Finds a value based on a searched index for searching, i.e., ListBox indices
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string FindValue(int index)
            {
            string stemp = string.Empty;
            if (index < 0 || index >= m_Container.Count())
                return stemp;
            stemp = m_Container.Values.ElementAt(index);
            return stemp;
            }
        /// <summary>
        /// Runs over keys until it finds match against requested token.  This mechanism allows
        /// searching against a specific tag or type in the container. Intended as a filtering tool.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public int FindMatch(string token)
            {
            if(token == null)
                return -1;
            int iret = -1;
            string skeytemp = string.Empty;
            // For token "PV" the search string is "-PV", so the key "TIC1-PV" matches while
            // "PV-TIC1" does not.
            string stoken = "-" + token; //Note!  This looks for match in the last split:
            //presumes key is always like Tag-type
            int i;
            for (i = 0; i < m_Container.Count(); i++)
                {
                skeytemp = FindKey(i);
                if (!skeytemp.EndsWith(stoken))
                    continue;
                // Only the first match counts. The result is its index, usable with FindKey and
                // FindValue, or -1 when nothing matches or the token is null.
                iret = i;
                break;
                }
            return iret;
            }
        public void RemoveKey(string token)
            {
            // Returning early on null avoids the exception Dictionary.Remove throws for a null
            // key. An absent key is simply ignored.
            if(token==null)
                return;
            m_Container.Remove(token);
            }
        public int NKeys()
            {
            return m_Container.Count;
            }
        }
    }
