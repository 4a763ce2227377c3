/*
 * Plain combo box holding an empty string entry followed by the countries allowed by ActiveOnly;
 * changing the list or the filter rebuilds the items and selects the blank entry.
 */
using GalvoTra.BE;

namespace DXCCControl {
    public class DXCCSmallControl : System.Windows.Forms.ComboBox {
        private Countries countries = new Countries();
        private bool activeOnly = true;
        public DXCCSmallControl() {
        }

        public Countries SetCountries {
            set {
                countries = value;
                FillItems();
            }
        }

        public bool ActiveOnly {
            get {
                return activeOnly;
            }
            set {
                activeOnly = value;
                FillItems();
            }
        }

        private void FillItems() {
            try {
                Items.Clear();
                Items.Add("");
                foreach (Country country in countries.CountryList) {
                    if (!activeOnly || country.Active) {
                        Items.Add(country);
                    }
                }
                SelectedIndex = 0;
            } catch {
            }
        }

        /// <summary>
        /// Removes the blank entry as well; FillItems puts it back.
        /// </summary>
        public void ClearDxccCombo() {
            try {
                Items.Clear();
            } catch {
            }
        }

        /// <summary>
        /// Returns the selected Country, or a new empty Country when the blank entry, nothing, or a
        /// non-Country item is selected.
        /// </summary>
        public Country GetValue() {
            try {
                if ((SelectedItem != null) && (SelectedItem.GetType() == typeof(Country))) {
                    return (Country)SelectedItem;
                }
                return new Country();
            } catch {
                return new Country();
            }
        }
    }
}
