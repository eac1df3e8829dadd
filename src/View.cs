using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace TagTool {
    /// <summary>
    /// Wrapper for Application View configurations.
    /// </summary>
    public class View : SettingsBase, ICloneable {
        /// <summary>
        /// View's name.
        /// </summary>
        [DisplayName("Name")][Category(" General")]
        public string Name { get; set; }
        /// <summary>
        /// View's description.
        /// </summary>
        [DisplayName("Description")][Category(" General")]
        public string Description { get; set; }
        /// <summary>
        /// View's icon as a filename.
        /// </summary>
        [DisplayName("Icon")][Category(" General")]
        public string Icon { get; set; }
        /// <summary>
        /// View's tab selection.
        /// </summary>
        [DisplayName("Visible Tabs")][Category(" General")]
        public Tab[] TabList { get; set; }

        /// <summary>
        /// Used internally whether this view is a predefined one.
        /// </summary>
        [Browsable(false)]
        public bool IsCustom { get; set; }
        /// <summary>
        /// Used internally to store the currently active view.
        /// </summary>
        [Browsable(false)]
        public bool IsActive { get; set; }

        /// <summary>
        /// Initializes a new instance of the View class (default constructor).
        /// </summary>
        public View() {
            // setting view defaults
            Name = "";
            // Description is left null here, unlike Name and Icon.
            Icon = "";
            var tabs = new List<Tab>();
            // Builds one Tab for every Tabs member, in enum order, so TabList always covers each
            // tab exactly once.
            foreach (Tabs tab in Enum.GetValues(typeof(Tabs))) {
                tabs.Add(new Tab(tab, true)); // default: show all tabs
            }
            // TabList is kept as an array, which stays fixed while View(...) changes visibility in
            // place.
            TabList = tabs.ToArray();
            IsCustom = true;
            IsActive = false;
        }
        /// <summary>
        /// Initializes a new instance of the View class using the given values.
        /// </summary>
        public View(string name, string desciption, string icon, bool isCustom = true, Tabs[] visibleTabs = null) : this() {
            // Runs after this(), so TabList already holds every tab as visible before the
            // visibleTabs filter below is applied.
            Name = name;
            Description = desciption;
            Icon = icon;
            IsCustom = isCustom;
            // A null visibleTabs leaves every tab visible; an empty array hides every tab.
            if (visibleTabs != null) {
                foreach (var tab in TabList) {
                    // Membership is by Tabs id, so duplicate entries in visibleTabs make no
                    // difference.
                    tab.Visible = Array.IndexOf(visibleTabs, tab.Id) != -1;
                }
            }
        }
        /// <summary>
        /// Returns a string representation of this class.
        /// </summary>
        public override string ToString() { return Name; }

        /// <summary>
        /// Static string array to map the Tabs enum ids to an icon name.
        /// </summary>
        protected static string[] Icons = new string[] { "Detection", "Tag", "Participants", "Tray", "Lightning", "Device", "Gear" };

        /// <summary>
        /// Tab class to save an individual tab's settings (visibility).
        /// </summary>
        public class Tab : SettingsBase {
            /// <summary>
            /// Id attribute identifying which tab this belongs to.
            /// </summary>
            public Tabs Id { get; set; }
            /// <summary>
            /// Setting controlling wether to show or hide the tab.
            /// </summary>
            public bool Visible { get; set; }
            /// <summary>
            /// Icon attribute.
            /// </summary>
            public string Icon { get; set; }

            /// <summary>
            /// Initializes a new instance of the Tab class (default constructor).
            /// </summary>
            public Tab() { }
            /// <summary>
            /// Initializes a new instance of the Tab class using the given settings.
            /// </summary>
            /// <param name="id">Id/instance of this tab.</param>
            /// <param name="visible">Control wether this tab is to be shown.</param>
            public Tab(Tabs id, bool visible) {
                Id = id;
                Visible = visible;
                // Icons is indexed by the enum value, so Tabs and Icons must stay the same length
                // and in the same order, or a new Tabs member throws IndexOutOfRangeException
                // here.
                Icon = View.Icons[(int)id];
            }
        }

        /// <summary>
        /// Enum to identify the application's tabs.
        /// </summary>
        public enum Tabs {
            /// <summary>
            /// Values index View.Icons, for example Output (4) maps to "Lightning"; reordering
            /// these members changes which icon each tab gets.
            /// </summary>
            Detections,
            Tags,
            Participants,
            Trays,
            Output,
            Devices,
            Settings
        }
    }
}
