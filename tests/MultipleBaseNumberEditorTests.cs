/*
 * Drives a MultipleBaseNumberEditor hosted on a form through its inner text box, combo box, button
 * and tooltip. The tests check per-base formatting, key filtering, committing on validation,
 * stepping keys, limits and property forwarding. xUnit builds a fresh instance, so each test gets
 * its own form and editor, and Dispose releases them. Inner controls are found by name, and their
 * protected On... methods are invoked by reflection, so input arrives as if typed or clicked
 * without a real message loop.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace numberEditors.Tests
{
    public class MultipleBaseNumberEditorTests : IDisposable
    {
        private readonly Form form = new Form();
        private readonly MultipleBaseNumberEditor editor = new MultipleBaseNumberEditor();
        /// <summary>
        /// Counts ValueChanged events; tests that assert on it reset it to zero after their setup.
        /// </summary>
        private int valueChanged;

        public MultipleBaseNumberEditorTests()
        {
            form.Controls.Add(editor);
            editor.ValueChanged += (sender, e) => valueChanged++;
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Searches nested children too; Single throws if no control or more than one control has
        /// that name, so renaming an inner control fails these tests loudly.
        /// </summary>
        private T inner<T>(string name) where T : Control
        {
            return (T)editor.Controls.Find(name, true).Single();
        }

        private TextBox box
        {
            get { return inner<TextBox>("txtNumber"); }
        }

        /// <summary>
        /// Looks up the overload whose parameter type equals the runtime type of e, so
        /// CancelEventArgs selects OnValidating(CancelEventArgs) and EventArgs.Empty selects
        /// OnClick(EventArgs); a mismatch yields a null method and the Invoke call then fails.
        /// </summary>
        private static void raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic,
                null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Returns the same args object so a test can read the Handled or KeyChar value the
        /// editor's handler left in it; a KeyChar of '\0' means the key was swallowed.
        /// </summary>
        private KeyPressEventArgs press(char key)
        {
            KeyPressEventArgs e = new KeyPressEventArgs(key);
            raise(box, "OnKeyPress", e);
            return e;
        }

        private KeyEventArgs down(Keys keys)
        {
            KeyEventArgs e = new KeyEventArgs(keys);
            raise(box, "OnKeyDown", e);
            return e;
        }

        /// <summary>
        /// Sets the text first, then validates; true means the editor did not cancel validation.
        /// </summary>
        private bool leave(string text)
        {
            box.Text = text;
            CancelEventArgs e = new CancelEventArgs();
            raise(box, "OnValidating", e);
            return !e.Cancel;
        }

        [Fact]
        public void ShowsTheValueInTheDigitsOfItsBase()
        {
            form.Show();
            Assert.Equal("", editor.Text);
            editor.ConfigHexadecimal.DisplayPrefix = true;
            editor.Base = BaseNumber.Hexadecimal;
            Assert.Equal("0x", editor.Text);

            // Traces 95 through each base: 5F in hexadecimal with the 0x prefix, 1011111 in
            // binary, 137 in octal, 95 in decimal.
            editor.Value = 95;
            Assert.Equal("0x5F", editor.Text);
            editor.Base = BaseNumber.Binary;
            Assert.Equal("1011111", editor.Text);
            editor.Base = BaseNumber.Octet;
            Assert.Equal("137", editor.Text);
            editor.Base = BaseNumber.Decimal;
            Assert.Equal("95", editor.Text);
        }

        [Fact]
        public void ComboChoosesTheBase()
        {
            int baseChanged = 0;
            editor.BaseChanged += (sender, e) => baseChanged++;
            editor.Value = 10;
            form.Show();
            ComboBox combo = inner<ComboBox>("cbBase");
            // The combo lists Options in order, and the index matches the BaseNumber value, so
            // Binary is 0, Decimal 2 and Hexadecimal 3.
            Assert.Equal(MultipleBaseNumberEditor.Options, combo.Items.Cast<string>());
            Assert.Equal(2, combo.SelectedIndex);

            combo.SelectedIndex = 3;
            Assert.Equal(BaseNumber.Hexadecimal, editor.Base);
            Assert.Equal("A", editor.Text);
            Assert.Equal(1, baseChanged);

            editor.Base = BaseNumber.Binary;
            Assert.Equal(0, combo.SelectedIndex);
        }

        [Fact]
        public void ButtonStepsThroughTheBases()
        {
            editor.BaseChooserStyle = BaseChooserStyle.Button;
            form.Show();
            Button button = inner<Button>("btnBase");
            Assert.Equal("Dec", button.Text);

            // Starting from Decimal, each click moves to the next base and wraps from Hexadecimal
            // back to Binary.
            BaseNumber[] order = { BaseNumber.Hexadecimal, BaseNumber.Binary, BaseNumber.Octet, BaseNumber.Decimal };
            foreach (BaseNumber expected in order)
            {
                raise(button, "OnClick", EventArgs.Empty);
                Assert.Equal(expected, editor.Base);
                Assert.Equal(MultipleBaseNumberEditor.Options[(int)expected], button.Text);
            }
        }

        [Fact]
        public void TypingLetsOnlyTheDigitsOfTheBaseThrough()
        {
            form.Show();
            // In decimal, 'a' is swallowed, backspace passes, and '7' passes unchanged.
            Assert.True(press('a').Handled);
            Assert.False(press('\b').Handled);
            Assert.Equal('7', press('7').KeyChar);

            box.Text = "100";
            box.SelectionStart = 3;
            // With the caret after 100, an appended 5 is blanked to '\0'; once the whole text is
            // selected, the same key replaces it and passes.
            Assert.Equal('\0', press('5').KeyChar);
            box.SelectAll();
            Assert.Equal('5', press('5').KeyChar);

            editor.ConfigHexadecimal.DisplayPrefix = true;
            editor.Base = BaseNumber.Hexadecimal;
            // With the 0x prefix shown, typing at position 0 is still accepted, and the caret is
            // moved past the two prefix characters.
            box.SelectionStart = 0;
            Assert.False(press('f').Handled);
            Assert.Equal(2, box.SelectionStart);
        }

        [Fact]
        public void PaddedTypingOverwritesTheNextDigit()
        {
            editor.Maximum = 999;
            editor.ConfigDecimal.PadLeft = true;
            editor.Value = 5;
            form.Show();
            Assert.Equal("005", editor.Text);

            // The text is padded to 005. Typing at the start passes the key and selects the
            // following character, so the insert overwrites it: 7 replaces the first 0, giving
            // 705, which needs no padding.
            box.Select(0, 0);
            Assert.Equal('7', press('7').KeyChar);
            Assert.Equal(1, box.SelectionLength);
            box.SelectedText = "7";
            Assert.Equal(705, editor.Value);
            Assert.Equal("705", editor.Text);
        }

        [Fact]
        public void LeavingTheFieldCommitsTheText()
        {
            editor.Maximum = 1000;
            editor.Minimum = 3;
            editor.ConfigHexadecimal.DisplayPrefix = true;
            editor.ConfigHexadecimal.DisplaySuffix = true;
            editor.Base = BaseNumber.Hexadecimal;
            form.Show();
            valueChanged = 0;

            // Hexadecimal 0x1F commits 31. 0xFFF is 4095 and is clamped to the Maximum of 1000,
            // shown as 0x3E8.
            Assert.True(leave("0x1F"));
            Assert.Equal(31, editor.Value);
            Assert.Equal(1, valueChanged);
            Assert.True(leave("0xFFF"));
            Assert.Equal(1000, editor.Value);
            Assert.Equal("0x3E8", editor.Text);

            // An empty number (prefix only) commits the Minimum of 3 while the text stays 0x. The
            // second identical leave raises no event, so the count is 3: for 31, 1000 and 3.
            Assert.True(leave("0x"));
            Assert.True(leave("0x"));
            Assert.Equal(3, editor.Value);
            Assert.Equal("0x", editor.Text);
            Assert.Equal(3, valueChanged);
            editor.Value = 3;
            Assert.Equal("0x3", editor.Text);

            editor.Base = BaseNumber.Binary;
            // 2 is not a binary digit, so validation is cancelled and the value is kept.
            Assert.False(leave("12"));
            Assert.Equal(3, editor.Value);
        }

        [Fact]
        public void KeysStepFromTheTypedTextWithinTheLimits()
        {
            editor.Maximum = 1000;
            editor.Minimum = 2;
            form.Show();

            // Steps start from the typed text, not the stored value. Arrows move by 1 and page
            // keys by 10: 15 - 10 - 1 = 4, and a further PageDown clamps at the Minimum of 2.
            box.Text = "5";
            Assert.True(down(Keys.Up).Handled);
            Assert.Equal(6, editor.Value);
            box.Text = "995";
            down(Keys.PageUp);
            Assert.Equal(1000, editor.Value);
            box.Text = "15";
            down(Keys.PageDown);
            down(Keys.Down);
            Assert.Equal(4, editor.Value);
            down(Keys.PageDown);
            Assert.Equal(2, editor.Value);

            // Ctrl with PageUp or PageDown jumps straight to Maximum or Minimum.
            down(Keys.Control | Keys.PageUp);
            Assert.Equal(1000, editor.Value);
            down(Keys.Control | Keys.PageDown);
            Assert.Equal(2, editor.Value);

            box.Text = "30";
            down(Keys.Control | Keys.PageUp);
            // Stepping up from empty text lands on the Minimum of 2, not on Minimum plus one.
            box.Text = "";
            down(Keys.Up);
            Assert.Equal(2, editor.Value);
            Assert.Equal("2", editor.Text);

            // When read-only, stepping keys are not handled and the typed text is ignored.
            editor.ReadOnly = true;
            box.Text = "9";
            Assert.False(down(Keys.Up).Handled);
            Assert.Equal(2, editor.Value);
        }

        [Fact]
        public void LimitsHoldTheValue()
        {
            form.Show();
            // A Minimum below zero or above the Maximum is refused, as is a Maximum below the
            // Minimum; earlier limits stay.
            editor.Minimum = -1;
            Assert.Equal(0, editor.Minimum);
            editor.Maximum = 50;
            editor.Minimum = 60;
            Assert.Equal(0, editor.Minimum);
            editor.Minimum = 20;
            editor.Maximum = 10;
            Assert.Equal(50, editor.Maximum);

            editor.Value = 5;
            Assert.Equal(20, editor.Value);
            editor.Value = 70;
            Assert.Equal(50, editor.Value);
            // Moving a limit past the current value drags the value along with it.
            editor.Maximum = 40;
            Assert.Equal(40, editor.Value);
            editor.Value = 20;
            editor.Minimum = 30;
            Assert.Equal(30, editor.Value);

            editor.Maximum = 511;
            // Octal padding takes the width of the Maximum: 511 is 777, so 40 (octal 50) is shown
            // as 050.
            editor.ConfigOctal.PadLeft = true;
            editor.Base = BaseNumber.Octet;
            editor.Value = 511;
            Assert.Equal("777", editor.Text);
            editor.Value = 40;
            Assert.Equal("050", editor.Text);
        }

        [Fact]
        public void SettingsOfTheBaseOnShowRedrawAtOnce()
        {
            editor.Value = 10;
            form.Show();
            // Setting DisplayPrefix in the decimal configuration does not take effect; the
            // property reads back false.
            editor.ConfigDecimal.DisplayPrefix = true;
            Assert.False(editor.ConfigDecimal.DisplayPrefix);

            editor.Base = BaseNumber.Hexadecimal;
            editor.ConfigHexadecimal.DisplayPrefix = true;
            Assert.Equal("0xA", editor.Text);

            // Changes to a base that is not shown leave the text alone until that base is chosen:
            // 10 then shows as padded binary 0001010 with the b suffix.
            editor.ConfigBinary.DisplaySuffix = true;
            editor.ConfigBinary.PadLeft = true;
            Assert.Equal("0xA", editor.Text);
            editor.Base = BaseNumber.Binary;
            Assert.Equal("0001010b", editor.Text);

            editor.ConfigOctal.DisplaySuffix = true;
            editor.Base = BaseNumber.Octet;
            Assert.Equal("12o", editor.Text);
        }

        [Fact]
        public void ToolTipShowsAllConversions()
        {
            // Reads the private toolTip1 field by reflection, so the field name must stay the
            // same.
            ToolTip tip = (ToolTip)typeof(MultipleBaseNumberEditor)
                .GetField("toolTip1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
            editor.Value = 10;
            form.Show();
            Assert.True(string.IsNullOrEmpty(tip.GetToolTip(box)));

            editor.DisplayAllBaseConversions = true;
            // Lists binary, octal, decimal and hexadecimal on separate CRLF lines, and refreshes
            // when the value changes.
            Assert.Equal("Binary: 1010\r\nOctal: 12\r\nDecimal: 10\r\nHexadecimal: A", tip.GetToolTip(box));
            editor.Value = 11;
            Assert.EndsWith("Hexadecimal: B", tip.GetToolTip(box));

            editor.DisplayAllBaseConversions = false;
            Assert.True(string.IsNullOrEmpty(tip.GetToolTip(box)));
        }

        [Fact]
        public void FocusSelectsTheText()
        {
            Button other = new Button();
            form.Controls.Add(other);
            editor.Value = 77;
            form.Show();

            // Focus moves elsewhere first so that editor.Focus is a real focus change;
            // AutoSelectText then selects both digits of 77.
            other.Focus();
            box.Select(0, 0);
            editor.Focus();
            Assert.Equal(2, box.SelectionLength);

            other.Focus();
            box.Select(0, 0);
            editor.AutoSelectText = false;
            editor.Focus();
            Assert.Equal(0, box.SelectionLength);
        }

        [Fact]
        public void PropertiesPassToTheInnerControls()
        {
            form.Show();
            // These editor properties are passed through to the inner text box.
            editor.Text = "42";
            editor.ReadOnly = true;
            editor.TextAlign = HorizontalAlignment.Right;
            editor.CharacterCasing = CharacterCasing.Upper;
            Assert.Equal("42", box.Text);
            Assert.True(box.ReadOnly);
            Assert.Equal(HorizontalAlignment.Right, box.TextAlign);
            Assert.Equal(CharacterCasing.Upper, box.CharacterCasing);

            // Hiding the chooser hides its panel, and the property reads back the new value.
            editor.DisplayBaseChooserButton = false;
            Assert.False(inner<Panel>("panelChooser").Visible);
            Assert.False(editor.DisplayBaseChooserButton);
            editor.DisplayBaseChooserButton = true;

            editor.BaseChooserStyle = BaseChooserStyle.Button;
            Assert.Equal(BaseChooserStyle.Button, editor.BaseChooserStyle);
            Assert.True(inner<Button>("btnBase").Visible);
            Assert.False(inner<ComboBox>("cbBase").Visible);
        }

        [Fact]
        public void KeysOfTheTextBoxRaiseTheEditorsEvents()
        {
            // Key events raised on the inner text box reach handlers attached to the editor
            // itself.
            char pressed = '\0';
            Keys downed = Keys.None;
            editor.KeyPress += (sender, e) => pressed = e.KeyChar;
            editor.KeyDown += (sender, e) => downed = e.KeyCode;
            form.Show();

            press('4');
            down(Keys.Left);
            Assert.Equal('4', pressed);
            Assert.Equal(Keys.Left, downed);
        }
    }
}
