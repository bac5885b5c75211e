/*
 * Checks that the System Sizing model can never have its checkbox enabled, and that
 * Equipment.Clean empties its model collection in place.
 */
using System.Collections.ObjectModel;
using WPFMapForms;
using Xunit;

namespace WPFMapForms.Tests
{
    public class SelectionTests
    {
        [Fact]
        public void SystemSizingIsNeverEnabled()
        {
            CustomModel system = new CustomModel();
            system.ModelName = "System Sizing";
            system.IsCheckboxEnabled = true;
            CustomModel custom = new CustomModel();
            custom.ModelName = "Custom.xls";
            custom.IsCheckboxEnabled = true;

            // The true set above is ignored for this name, while the Custom.xls model keeps it.
            Assert.False(system.IsCheckboxEnabled);
            Assert.True(custom.IsCheckboxEnabled);
        }

        [Fact]
        public void CleanEmptiesTheCollectionAndModelsCanBeAddedAgain()
        {
            Equipment equipment = new Equipment();
            equipment.Add("System Sizing", true);
            equipment.Add("Custom.xls", false);
            ObservableCollection<CustomModel> models = equipment.CustomModelCollection;

            equipment.Clean();

            Assert.Empty(models);
            equipment.Add("Custom.xls", true);
            // The collection taken before Clean is still the one in use, so a reference held to it
            // sees the newly added model.
            Assert.Same(models, equipment.CustomModelCollection);
            Assert.Equal("Custom.xls", Assert.Single(models).ModelName);
        }
    }
}
