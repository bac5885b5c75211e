using System.Linq;
namespace WPFMapForms
{
    /// <summary>
    /// App constants
    /// </summary>
    class CConstants
    {
        /// <summary>
        /// Hard coded names
        /// </summary>
        public const string SIM_MODELS = "Simulation Models";
        /// <summary>
        /// These names are keys shared with the native mapping data, so changing the text breaks
        /// lookups of objects saved under the old name.
        /// </summary>
        public const string MAPPED_MODELS = "Mapped Models (Source-ICARUS)";
        public const string MAPPED_NAMES = "Mapped Names (Source-ICARUS)";
        public const string MAPPED_CONFIGURATIONS = "Mapped Configurations";
        public const string LAST_MAPPING_MAPPED_NAMES_OBJ = "Last Mapping Mapped Names (Source-ICARUS)";
        public const string LAST_MAPPING_MAPPED_CONFIGURATIONS = "Last Mapping Mapped Configurations";
        public const string CONFIGURATIONS_OBJECT = "Configurations";
        public const string CONFIGURATIONS_DEFAULTS_OBJECT = "Configurations Default Mapping";
        public const string EQUIPMENT_SLOT = "Equipment";
        public const string EQUIPMENT_DISPLAY_NAME_SLOT = "Equipment Display Name";
        public const string CONFIGURATIONS_LIST_OBJECT = "_Configurations_List_";
        public const string ITEM_MODEL = "ITEM MODEL";
        public const string PROCESS_EQUIP = "Process equipment";
        /// <summary>
        /// Used as a key like the other names above, so the exact text must stay as it is.
        /// </summary>
        public const string MAPPED_DISPLAY_NAMES = "Mapped Display Names";

        /// <summary>
        /// Super classes 
        /// Note: these are taken from get_menu in MAPSPC
        /// </summary>
        public const string SUPER_CLASSES_SET = PROCESS_EQUIP +              "\n"
            + "Plant bulks" + "\n"
            + "Site development" + "\n"
            + "Buildings" + "\n"
            + "Quoted equipment" + "\n"
            + "Unit cost library" + "\n"
            + "Equipment model library" + "\n";

        /// <summary>
        /// Suffix token for names
        /// </summary>
        public const char SUFFIX_TOKEN = '-';

        /// <summary>
        /// Mapping basis
        /// </summary>
        public const short MAP_DEFAULT_BASIS = 3;

        /// <summary>
        /// Last Mapping Basis
        /// </summary>
        public const short LAST_MAP_BASIS = 4;

        /// <summary>
        /// API custom models directory obj
        /// </summary>
        public const string API_CUSTOM_MODELS_DIR_ENTRY = "APICustomModelsDir";

        /// <summary>
        /// Key for the simulator display name entry; the text must match what the native side
        /// stores.
        /// </summary>
        public const string SIM_DISP_ID = "Simulator Display Name";

        /// <summary>
        /// ID for the map streams to lines
        /// </summary>
        public const string MAP_STRM_TO_LINES = "Map streams to lines";

        /// <summary>
        /// num slot size
        /// </summary>
        public const int NUM_SLOTS_SIZE = 65536;

        /// <summary>
        /// BUF SIZE
        /// </summary>
        public const int BUF_SIZE = 6144;

        /// <summary>
        /// Constant for void mapping
        /// </summary>
        public const string _VOID_MAPPING = "_DO_NOT_MAP";

        /// <summary>
        /// Display ID file
        /// </summary>
        public const string DISPLAY_ID_FILE = "dispid.dat";
    }
}
