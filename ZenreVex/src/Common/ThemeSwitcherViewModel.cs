/*
 * Binds theme choices to the running theme. Setting a primary or accent color, or turning on light
 * or dark mode, applies the change through a new ThemeSwitchHelper and then raises the property
 * change. The available color lists are plain properties that raise no change notification.
 */
using System.Collections.Generic;
using Common;

namespace ZenreVex.Common
{
    public class ThemeSwitcherViewModel : ObservableObject
    {
        private List<string> availablePrimaryColors;
        public List<string> AvailablePrimaryColors { get { return availablePrimaryColors; } set { availablePrimaryColors = value; } }

        private List<string> availableAccentColors;
        public List<string> AvailableAccentColors { get { return availableAccentColors; } set { availableAccentColors = value; } }

        private string selectedPrimaryColor;
        public string SelectedPrimaryColor
        {
            get
            {
                return selectedPrimaryColor;
            }
            set
            {
                // The field is stored before the switch, so the getter already returns the new
                // color while the theme is changing.
                selectedPrimaryColor = value;
                (new ThemeSwitchHelper()).SwitchPrimary(value);
                RaisePropertyChanged("SelectedPrimaryColor");
            }
        }

        private string selectedAccentColor;
        public string SelectedAccentColor
        {
            get
            {
                return selectedAccentColor;
            }
            set
            {
                selectedAccentColor = value;
                (new ThemeSwitchHelper()).SwitchAccent(value);
                RaisePropertyChanged("SelectedAccentColor");
            }
        }

        private bool isLight;
        public bool IsLight
        {
            get
            {
                return isLight;
            }
            set
            {
                isLight = value;
                // Only true switches the theme, and false only stores the flag. IsLight and IsDark
                // are separate fields, and nothing here clears one when the other is set.
                if(value)
                    (new ThemeSwitchHelper()).SwitchWorkflowTheme(true);
                RaisePropertyChanged("IsLight");
            }
        }

        private bool isDark;
        public bool IsDark
        {
            get
            {
                return isDark;
            }
            set
            {
                isDark = value;
                // True passes false to SwitchWorkflowTheme, the opposite of IsLight, which passes
                // true.
                if (value)
                    (new ThemeSwitchHelper()).SwitchWorkflowTheme(false);
                RaisePropertyChanged("IsDark");
            }
        }
    }
}
