/*
 * Checks that DevBindableComboBox, given a list or an enum array as DataSource, keeps
 * SelectedValue, SelectedIndex, SelectedItemTag and Text in step with each other, raises
 * PropertyChanged, and can put an empty entry ahead of the data. It also checks that the mouse
 * wheel moves the selection only when ScrollEnabled is set. Each test builds its own combo over a
 * fresh list from Miasta.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AlraRel.DevExpressTools.ComboBox;
using Xunit;

namespace Tests.Part004
{
    [Collection("WinForms")]
    public class DevBindableComboBoxTests
    {
        /// <summary>
        /// The tests bind Id as ValueMember and Nazwa as DisplayMember.
        /// </summary>
        public class Miasto
        {
            public int Id { get; set; }
            public string Nazwa { get; set; }
        }

        public enum Rodzaj
        {
            /// <summary>
            /// The attribute text labels N; Ulgowy has no attribute, and the enum test expects its
            /// plain name as the label.
            /// </summary>
            [ComboEnum("Normalny")] N,
            Ulgowy,
        }

        /// <summary>
        /// A new list on every call lets a test compare its own instances with Assert.Same; Id 7 is
        /// at list index 0 and Id 9 at index 1.
        /// </summary>
        static List<Miasto> Miasta() => new List<Miasto> { new Miasto { Id = 7, Nazwa = "Kraków" }, new Miasto { Id = 9, Nazwa = "Gdańsk" } };

        [Fact]
        public void A_bound_list_starts_on_the_empty_entry_and_reads_back_the_selected_object()
        {
            // With EmptyValue and EmptyLabel set, the combo puts an extra entry first, so two
            // objects give ItemsCount 3 and list index i sits at combo index i + 1.
            var combo = new DevBindableComboBox { DisplayMember = "Nazwa", ValueMember = "Id", EmptyValue = 0, EmptyLabel = "Wybierz" };
            var changed = new List<string>();
            // Records the property names so the test can check that setting SelectedValue raised a
            // change notice.
            combo.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            var miasta = Miasta();
            combo.DataSource = miasta;

            Assert.Equal(3, combo.ItemsCount);
            Assert.Equal(0, combo.SelectedIndex);
            Assert.Equal("Wybierz", combo.Text);

            // Value 9 is matched through ValueMember Id to the second object, which is combo index
            // 2, one past the empty entry.
            combo.SelectedValue = 9;

            Assert.Equal(2, combo.SelectedIndex);
            Assert.Same(miasta[1], combo.SelectedItemTag);
            Assert.Equal("Gdańsk", combo.Text);
            Assert.Contains("SelectedValue", changed);

            combo.SelectedIndex = 1;
            Assert.Equal(7, combo.SelectedValue);
            // Clearing the tag returns the selection to the empty entry at index 0, not to -1.
            combo.SelectedItemTag = null;
            Assert.Equal(0, combo.SelectedIndex);
        }

        [Fact]
        public void A_value_not_in_the_list_reads_back_as_no_selection()
        {
            // No empty entry is configured here, so a value matching no Id leaves nothing
            // selected: SelectedValue null and SelectedIndex -1.
            var combo = new DevBindableComboBox { DisplayMember = "Nazwa", ValueMember = "Id" };
            combo.DataSource = Miasta();
            combo.SelectedValue = 123;
            Assert.Null(combo.SelectedValue);
            Assert.Equal(-1, combo.SelectedIndex);
        }

        class WheelProbe : DevBindableComboBox
        {
            /// <summary>
            /// OnMouseWheel is protected, so this subclass exposes it; a delta of -120 is one wheel
            /// notch downward in WinForms.
            /// </summary>
            public void Wheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta)); }
        }

        /// <summary>
        /// With scrolling on, the downward notch is expected to land on the first object (Id 7);
        /// with it off, SelectedValue is expected to read 0.
        /// </summary>
        [Theory]
        [InlineData(true, 7)]
        [InlineData(false, 0)]
        public void The_mouse_wheel_moves_the_selection_only_when_scrolling_is_enabled(bool scrollEnabled, int expected)
        {
            var combo = new WheelProbe { DisplayMember = "Nazwa", ValueMember = "Id", ScrollEnabled = scrollEnabled };
            combo.DataSource = Miasta();
            combo.Wheel(-120);
            Assert.Equal(expected, combo.SelectedValue);
        }

        [Fact]
        public void Enum_items_are_labelled_by_their_attribute_or_name()
        {
            // Turning off the empty entry makes the first enum member the selected item, so index
            // 1 is the second member.
            var combo = new DevBindableComboBox { EnableEmptyValue = false };
            combo.DataSource = new[] { Rodzaj.N, Rodzaj.Ulgowy };
            Assert.Equal("Normalny", combo.Text);
            combo.SelectedIndex = 1;
            Assert.Equal(Rodzaj.Ulgowy, combo.SelectedValue);
            Assert.Equal("Ulgowy", combo.Text);
        }
    }
}
