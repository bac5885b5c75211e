using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace WPFMapForms
{
    /// <summary>
    /// Stores the configuration names and the models for the given equipment.
    /// </summary>
    public class Equipment
    {
        /// <summary>
        /// List of models for check boxes.
        /// </summary>
        private ObservableCollection<CustomModel> models;
        /// <summary>
        /// Equipment type name.
        /// </summary>
        public string EName { get; set; }
        /// <summary>
        /// Equipment configuration.
        /// </summary>
        public string Config { get; set; }

        /// <summary>
        /// Initialize the collection.
        /// </summary>
        public Equipment()
        {
            models = new ObservableCollection<CustomModel>();
        }
        /// <summary>
        /// Erase the list.
        /// </summary>
        public void Clean()
        {
            models.Clear();
        }
        /// <summary>
        /// Returns the collection.
        /// </summary>
        public ObservableCollection<CustomModel> CustomModelCollection
        {
            get { return models; }
            // Equipment raises no change notification, so views bound to the old collection keep
            // showing it.
            set { models = value; }
        }
        /// <summary>
        /// Add another model.
        /// </summary>
        /// <param name="name">model name.</param>
        /// <param name="isChecked">if its selected or not.</param>
        public void Add(string name, bool isChecked)
        {
            CustomModel model = new CustomModel();
            model.ModelName = name;
            model.IsChecked = isChecked;
            // Duplicate names are not checked; the same model can appear twice.
            models.Add(model);
        }
    }

    /// <summary>
    /// Stores the model name, if its selected or not in a Map, and if its enabled or not.
    /// </summary>
    public class CustomModel
    {
        /// <summary>
        /// Stays false until IsCheckboxEnabled is set, so models created by Add start disabled.
        /// </summary>
        private bool m_bEnabled;
        /// <summary>
        /// Model name.
        /// </summary>
        public string ModelName { get; set; }
        /// <summary>
        /// If its selected or not.
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// If its enabled or not.
        /// </summary>
        public bool IsCheckboxEnabled
        {
            get { return m_bEnabled; }
            set
            {
                // The name is compared before storing, so ModelName must be set before
                // IsCheckboxEnabled; assigned in the other order, "System Sizing" can still end up
                // enabled. The comparison is case-sensitive, and a null name never matches.
                if (0 == string.Compare(this.ModelName, "System Sizing")) m_bEnabled = false; else m_bEnabled = value;
            }
        }
    }
}
