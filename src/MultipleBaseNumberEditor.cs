/*
 * Implements a WinForms number box that shows one Int64 at zero or above in binary, octal, decimal
 * or hexadecimal, and lets the user switch the base with a combo box or a cycling button. Four
 * BaseNumberSettings objects, indexed by the BaseNumber value, hold each base's radix, accepted
 * keys, prefix, suffix and padding. The editor reads the active one in every formatting and
 * parsing step and redraws when it raises PropertyChanged. Keystrokes are filtered in KeyPress,
 * and arrow and page keys step the value through take. Typed text becomes Value only in
 * txtNumber_Validating, which take and TextChanged also call directly; Value clamps into
 * Minimum..Maximum, reformats the text and raises ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace numberEditors
{
    /// <summary>
    /// State lives in number plus the empty flag: while empty is true the box shows at most the
    /// prefix, and number is not displayed.
    /// </summary>
    public class MultipleBaseNumberEditor : UserControl
    {
        #region Public members

        /// <summary>
        /// Labels for the cycling button and, through Options, the combo items; their order in
        /// Options must follow the BaseNumber values.
        /// </summary>
        public const string BIN = "Bin";
        public const string OCT = "Oct";
        public const string DEC = "Dec";
        public const string HEX = "Hex";

        /// <summary>
        /// Order matters here: the settings array must exist before Maximum is assigned, because
        /// the Maximum setter walks it to compute digit counts. Minimum = 0 changes nothing since
        /// the fields already start at zero; Maximum = 100 then passes its checks and sets
        /// numerals.
        /// </summary>
        public MultipleBaseNumberEditor()
        {
            InitializeComponent();

            // Only binary and octal carry a suffix and only hexadecimal a prefix; decimal has
            // neither.
            binarySettings = new BaseNumberSettings(2, binaryDigits, "", "b");
            octalSettings = new BaseNumberSettings(8, octalDigits, "", "o");
            decimalSettings = new BaseNumberSettings(10, decimalDigits);
            hexadecimalSettings = new BaseNumberSettings(16, hexadecimalDigits, "0x", "");

            settings = new BaseNumberSettings[4];
            settings[BININDEX] = binarySettings;
            settings[OCTINDEX] = octalSettings;
            settings[DECINDEX] = decimalSettings;
            settings[HEXINDEX] = hexadecimalSettings;

            // baseNumberIndex mirrors the enum value and is the index into settings, so the two
            // are always set together.
            baseNumber = BaseNumber.Decimal;
            baseNumberIndex = (int)baseNumber;
            step = 1;
            bigStep = 10;
            // Starting empty keeps the box blank until a value is set or typed.
            empty = true;
			validated = false;
            padLeftChar = '0';

            Minimum = 0;
            Maximum = 100;

            AutoSelectText = true;

            // The editor listens to all four settings, but settingsPropertyChanged filters to the
            // active one.
            binarySettings.PropertyChanged += settingsPropertyChanged;
            octalSettings.PropertyChanged += settingsPropertyChanged;
            decimalSettings.PropertyChanged += settingsPropertyChanged;
            hexadecimalSettings.PropertyChanged += settingsPropertyChanged;
        }

        /// <summary>
        /// Redraws only for the active base's settings; a change to another base shows when that
        /// base is chosen, since the Base setter calls updateText.
        /// </summary>
        private void settingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is BaseNumberSettings && sender == settings[baseNumberIndex])
                updateText();
        }

        /// <summary>
        /// Value changed ! (after text validation)
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when Value changes, which is only after validating.")]
        public event EventHandler ValueChanged;

        [Category("Property Changed")]
        [Description("Occurs when the base number changes.")]
        public event EventHandler BaseChanged;

        [Browsable(true),
        DefaultValue(BaseNumber.Decimal),
        Category("Appearance"),
        Description("Define the base.")]
        public BaseNumber Base
        {
            get { return baseNumber; }
            set
            {
                // Same-value assignments do nothing, which ends the round trip where
                // updateBaseText sets cbBase.SelectedIndex and cbBase_SelectedIndexChanged assigns
                // Base back.
                if (baseNumber != value)
                {
                    baseNumber = value;
                    baseNumberIndex = (int)baseNumber;
                    updateText();
                    updateBaseText();
                    if (BaseChanged != null)
                        BaseChanged(this, new EventArgs());
                }
            }
        }

        [Browsable(true),
        TypeConverter(typeof(Int64Converter)),
        Category("Data"),
        Description("Define the value used in control. Must be within Minimum and Maximum values.")]
        public Int64 Value
        {
            get { return number; }
            set
            {
                // The empty check lets a value equal to number still leave the empty state and
                // fill the box. Out-of-range input is clamped rather than refused: with Minimum 0
                // and Maximum 100, 150 becomes 100 and -5 becomes 0. ValueChanged fires after the
                // text and tool tip are refreshed.
                if (empty || (number != value))
                {
					if (value < minimum)
						number = minimum;
					else if (value > maximum)
						number = maximum;
					else
						number = value;

					empty = false;
                    updateText();
                    updateToolTip();

                    if (ValueChanged != null)
                        ValueChanged(this, new EventArgs());
                }
            }
        }

        [Browsable(true),
        DefaultValue(0),
        TypeConverter(typeof(Int64Converter)),
        Category("Behavior"),
        Description("Define the minimum allowed value.")]
        public Int64 Minimum
        {
            get { return minimum; }
            set 
            {
                // Rejected without notice when above Maximum or negative, which keeps every
                // accepted value at zero or more.
                if (minimum != value && value <= maximum && value >= 0)
                {
                    minimum = value;
                    // Raising Minimum above the current number pulls the value up through the
                    // Value setter, which raises ValueChanged.
                    if (number < minimum)
                    {
                        Value = minimum;
                        updateText();
                    }
                }
            }
        }

        [Browsable(true),
        DefaultValue(100),
        TypeConverter(typeof(Int64Converter)),
        Category("Behavior"),
        Description("Define the maximum allowed value.")]
        public Int64 Maximum
        {
            get { return maximum; }
            set 
            {
                // Rejected below Minimum or below zero, so when widening a range upward Maximum
                // must be set first: with range 0..100, setting Minimum to 200 is ignored until
                // Maximum is at least 200.
                if (maximum != value && value >= minimum && value >= 0)
                {
                    maximum = value;
                    // Digit count each base needs to show Maximum, used for padding and for the
                    // key-press length limit. For example Maximum 100 gives 7 binary, 3 octal, 3
                    // decimal and 2 hex digits: the length of Maximum written in that base.
                    foreach (BaseNumberSettings c in settings)
                        c.numerals = Convert.ToString(maximum, c.Value).Length;
                    // Lowering Maximum below the current number pulls the value down through the
                    // Value setter.
                    if (number > maximum)
                    {
                        Value = maximum;
                        updateText();
                    }
                }
            }
        }

        [Browsable(true),
        DefaultValue(true),
        Category("Appearance"),
        Description("Show or hide the base chooser button.")]
        public bool DisplayBaseChooserButton
        {
            // Hides or shows the whole chooser panel, whichever chooser style is active.
            get { return panelChooser.Visible; }
            set { panelChooser.Visible = value; }
        }
        
        [Browsable(true),
        Category("Appearance"),
        Description("Gets or sets the control's text.")]
        public override string Text
        {
            get
            {
                return txtNumber.Text;
            }
            set
            {
                txtNumber.Text = value;
            }
        }

        [Browsable(true),
        DefaultValue(false),
        Category("Behavior"),
        Description("Define if content is read only.")]
        public bool ReadOnly
        {
            get
            {
                return txtNumber.ReadOnly;
            }
            set
            {
                txtNumber.ReadOnly = value;
            }
        }

        [Browsable(true),
        DefaultValue(HorizontalAlignment.Left),
        Category("Appearance"),
        Description("Gets or sets how the text is aligned in MultipleBaseNumberEditor.")]
        public HorizontalAlignment TextAlign
        {
            get
            {
                return txtNumber.TextAlign;
            }
            set
            {
                txtNumber.TextAlign = value;
            }
        }

        [Browsable(true),
        DefaultValue(CharacterCasing.Normal),
        Category("Behavior"),
        Description("Gets or sets whether MultipleBaseNumberEditor modifies the character case while they are typed.")]
        public CharacterCasing CharacterCasing
        {
            get
            {
                return txtNumber.CharacterCasing;
            }
            set
            {
                txtNumber.CharacterCasing = value;
            }
        }

        [Browsable(true),
        Category("Appearance"),
        DefaultValue(BaseChooserStyle.Combo),
        Description("Gets or set the chooser style.")]
        public BaseChooserStyle BaseChooserStyle
        {
            get
            {
                // The style is read back from the combo's visibility, not stored separately.
                if (cbBase.Visible)
                    return BaseChooserStyle.Combo;
                else
                    return BaseChooserStyle.Button;
            }
            set
            {
                switch (value)
                {
                    case BaseChooserStyle.Button:
                        cbBase.Visible = false;
                        btnBase.Visible = true;
                        break;
                    case BaseChooserStyle.Combo:
                        cbBase.Visible = true;
                        btnBase.Visible = false;
                        break;
                }
            }
        }

        [Browsable(true),
        Category("Appearance"),
        Description("Configure settings for Binary value display and formatting.")]
        public BaseNumberSettings ConfigBinary
        {
            get { return binarySettings; }
        }

        [Browsable(true),
        Category("Appearance"),
        Description("Configure settings for Octal value display and formatting.")]
        public BaseNumberSettings ConfigOctal
        {
            get { return octalSettings; }
        }

        [Browsable(true),
        Category("Appearance"),
        Description("Configure settings for Decimal value display and formatting.")]
        public BaseNumberSettings ConfigDecimal
        {
            get { return decimalSettings; }
        }

        [Browsable(true),
        Category("Appearance"),
        Description("Configure settings for Hexadecimal value display and formatting.")]
        public BaseNumberSettings ConfigHexadecimal
        {
            get { return hexadecimalSettings; }
        }

        [Browsable(true),
        DefaultValue(false),
        Category("Appearance"),
        Description("Display all the base numbers within a tool tip.")]
        public bool DisplayAllBaseConversions
        {
            get
            {
                return displayAllBaseConversions;
            }
            set
            {
                // Turning the option on fills the tool tip at once; after that the Value setter
                // keeps it current.
                if (displayAllBaseConversions != value)
                {
                    displayAllBaseConversions = value;
                    if (displayAllBaseConversions)
                    {
                        updateToolTip();
                    }
                    else
                        toolTip1.RemoveAll();
                }
            }
        }

        [Browsable(true),
        DefaultValue(true),
        Category("Behavior"),
        Description("Gets or set if the text should be seleceted when the control gets focused.")]
        public bool AutoSelectText
        {
            get;
            set;
        }

        #endregion

        #region Public methods

        public void SelectAll()
        {
            txtNumber.SelectAll();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// The combo is filled only once the control is created; updateBaseText then selects the
        /// item for the current base and updateText draws the starting value.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            loadComboBaseOption();
            updateBaseText();
            updateText();
        }

        /// <summary>
        /// With AutoSelectText, entering the control selects the whole text so typing replaces it.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (AutoSelectText)
                txtNumber.SelectAll();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Syncs both choosers to the current base, whichever one is visible.
        /// </summary>
        private void updateBaseText()
        {
            // The count check skips the combo before loadComboBaseOption has filled it, as when
            // Base is assigned before the control is created.
            if (baseNumberIndex < cbBase.Items.Count)
                cbBase.SelectedIndex = baseNumberIndex;
            switch (baseNumber)
            {
                case BaseNumber.Binary:
                    btnBase.Text = BIN;
                    break;
                case BaseNumber.Octet:
                    btnBase.Text = OCT;
                    break;
                case BaseNumber.Decimal:
                    btnBase.Text = DEC;
                    break;
                case BaseNumber.Hexadecimal:
                    btnBase.Text = HEX;
                    break;
            }
        }

        /// <summary>
        /// Renders number into the text box for the active base, or only the prefix while empty so
        /// digits can be typed after it.
        /// </summary>
        private void updateText()
        {
            if (empty)
            {
                if (settings[baseNumberIndex].DisplayPrefix)
                    txtNumber.Text = settings[baseNumberIndex].Prefix;
                else
                    txtNumber.Text = "";
            }
            else
            {
                string txt;

                // The caret position is restored after the rewrite so the caret stays where the
                // user was typing, which matters most when overtyping in PadLeft mode.
                int position = txtNumber.SelectionStart;

                // The number is written in the active radix, padded to numerals, uppercased for
                // hex, then wrapped in prefix and suffix. For example 255 in hex with Maximum 4095
                // and the prefix shown: "ff", padded to "0ff", uppercased to "0FF", giving
                // "0x0FF".
                txt = Convert.ToString(number, settings[baseNumberIndex].Value);
                if (settings[baseNumberIndex].PadLeft)
                    txt = txt.PadLeft(settings[baseNumberIndex].numerals, padLeftChar);

                if (baseNumber == BaseNumber.Hexadecimal)
                    txt = txt.ToUpper();

                if (settings[baseNumberIndex].DisplayPrefix)
                    txt = settings[baseNumberIndex].Prefix + txt;
                if (settings[baseNumberIndex].DisplaySuffix)
                    txt = txt + settings[baseNumberIndex].Suffix;

                txtNumber.Text = txt;

                txtNumber.SelectionStart = position;
            }
        }

        /// <summary>
        /// Lists the value in all four bases with plain conversions, without the per-base padding,
        /// prefix or suffix; does nothing while the option is off.
        /// </summary>
        private void updateToolTip()
        {
            if (displayAllBaseConversions)
            {
                string txt = string.Format(
                    "Binary: {0}\r\nOctal: {1}\r\nDecimal: {2}\r\nHexadecimal: {3}",
                    Convert.ToString(number, binarySettings.Value),
                    Convert.ToString(number, octalSettings.Value),
                    Convert.ToString(number, decimalSettings.Value),
                    Convert.ToString(number, hexadecimalSettings.Value).ToUpper());
                toolTip1.SetToolTip(txtNumber, txt);
            }
        }

        /// <summary>
        /// Returns true when Value was set, which KeyDown uses to mark the key handled. Validating
        /// first makes the step apply to digits just typed rather than the last committed value.
        /// </summary>
        private bool take(Int64 change)
        {
			// be sure the text is validated
			if (!validated)
				txtNumber_Validating(this, new System.ComponentModel.CancelEventArgs());

			Int64 valueResult = number + change;

			// From the empty state the step is not applied: Value = number only leaves the empty
			// state and shows the current number, which is minimum after the text was cleared.
			if (empty)
			{
				Value = number;
				return true;
			}
			else if (valueResult <= maximum && valueResult >= minimum)
			{
				Value = valueResult;
				return true;
			}
			else if (valueResult > maximum)
			{
				Value = maximum;
				return true;
			}
			else if (valueResult < minimum)
			{
				Value = minimum;
				return true;
			}
			else
				return false;
        }

        #endregion

        #region Events handling

        /// <summary>
        /// Each click moves to the next base: Binary, Octet, Decimal, Hexadecimal and back to
        /// Binary.
        /// </summary>
        private void btnBase_Click(object sender, EventArgs e)
        {
            switch (baseNumber)
            {
                case BaseNumber.Binary:
                    Base = BaseNumber.Octet;
                    break;
                case BaseNumber.Octet:
                    Base = BaseNumber.Decimal;
                    break;
                case BaseNumber.Decimal:
                    Base = BaseNumber.Hexadecimal;
                    break;
                case BaseNumber.Hexadecimal:
                    Base = BaseNumber.Binary;
                    break;
            }
        }

        /// <summary>
        /// Runs before the text box inserts the character. Non-control characters outside the
        /// active base's digit set are marked handled so the box drops them; control characters
        /// such as Backspace pass.
        /// </summary>
        private void txtNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            bool full = true;
            int prefixLength = 0, suffixLength = 0;

            if (!Char.IsControl(e.KeyChar) && !settings[baseNumberIndex].allowedDigits.Contains(e.KeyChar))
                e.Handled = true;

            if (settings[baseNumberIndex].DisplayPrefix)
                prefixLength = settings[baseNumberIndex].Prefix.Length;
            if (settings[baseNumberIndex].DisplaySuffix)
                suffixLength = settings[baseNumberIndex].Suffix.Length;

            // full compares the digit count, without the displayed prefix and suffix, against
            // numerals: with Maximum 100 in decimal, three digits already typed make the box full.
            full = (txtNumber.TextLength - (prefixLength + suffixLength) >= settings[baseNumberIndex].numerals);

            if (!e.Handled && (e.KeyChar != '\0'))
            {
                // In PadLeft mode the text already has its full width, so a one-character
                // selection makes the typed digit replace the one at the caret; a caret inside the
                // prefix is moved past it so digits do not land in the prefix.
                if (settings[baseNumberIndex].PadLeft && (txtNumber.SelectionLength != 1))
                    txtNumber.SelectionLength = 1;
                if (settings[baseNumberIndex].DisplayPrefix && (txtNumber.SelectionStart < settings[baseNumberIndex].Prefix.Length))
                    txtNumber.SelectionStart = settings[baseNumberIndex].Prefix.Length;
            }

            // Replacing the key with '\0' drops a printable key when nothing is selected and the
            // box is full or padded, so in those cases a digit can only overwrite a selected one.
            if (!Char.IsControl(e.KeyChar)
                && (full || settings[baseNumberIndex].PadLeft)
                && (txtNumber.SelectionLength <= 0))
            {
                e.KeyChar = '\0';
            }

            // Passes the filtered key on to subscribers of this control's own KeyPress.
            OnKeyPress(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        /// <summary>
        /// PageUp and PageDown move by bigStep (10), or with Ctrl jump to Maximum or Minimum; Up
        /// and Down move by step (1). Marking these keys handled stops the text box from also
        /// moving the caret. While ReadOnly nothing happens and the key is not forwarded to this
        /// control's KeyDown subscribers.
        /// </summary>
        private void txtNumber_KeyDown(object sender, KeyEventArgs e)
        {
            if (!ReadOnly)
            {
                switch (e.KeyCode)
                {
                    case Keys.Prior:
                        switch (e.Modifiers)
                        {
                            case Keys.Control:
                                Value = maximum;
                                e.Handled = true;
                                break;
                            default:
                                if (take(bigStep))
                                    e.Handled = true;
                                break;
                        }
                        break;
                    case Keys.Next:
                        switch (e.Modifiers)
                        {
                            case Keys.Control:
                                Value = minimum;
                                e.Handled = true;
                                break;
                            default:
                                if (take(bigStep * -1))
                                    e.Handled = true;
                                break;
                        }
                        break;
                    case Keys.Up:
                        if (take(step))
                            e.Handled = true;
                        break;
                    case Keys.Down:
                        if (take(-step))
                            e.Handled = true;
                        break;
                }
                OnKeyDown(e);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Turns the text into Value. It runs from the text box's Validating event, from take and
        /// from TextChanged; in the last two the Cancel flag set on bad input goes to a throwaway
        /// argument.
        /// </summary>
        private void txtNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            long l;
            string txt = txtNumber.Text;

            // remove prefix and suffix
            if (settings[baseNumberIndex].DisplayPrefix)
            {
                // The prefix is removed only when the text starts with it; Replace then strips
                // every occurrence of it.
                if (txt.StartsWith(settings[baseNumberIndex].Prefix))
                    txt = txt.Replace(settings[baseNumberIndex].Prefix, "");
            }
            if (settings[baseNumberIndex].DisplaySuffix && !string.IsNullOrEmpty(settings[baseNumberIndex].Suffix))
            {
                if (txt.EndsWith(settings[baseNumberIndex].Suffix))
                    txt = txt.Replace(settings[baseNumberIndex].Suffix, "");
            }


            // Cleared text puts the control in the empty state with number reset to minimum;
            // ValueChanged fires only when entering that state, not on each later validation.
            if (string.IsNullOrEmpty(txt))
            {
                if (!empty)
                {
                    empty = true;
                    number = minimum;
                    
                    if (ValueChanged != null)
                        ValueChanged(this, new EventArgs());
                }
            }
            else
            {
                // Parsed in the active base. On failure e.Cancel keeps focus in the box when the
                // text box raised the event, and Value stays as it was; parsed values outside the
                // range are clamped by the Value setter.
                switch (baseNumber)
                {
                    case BaseNumber.Binary:
                        if (tryParseBinary(txt, out l))
                        { 
                            Value = l;
                        }
                        else
                            e.Cancel = true;
                        break;
                    case BaseNumber.Octet:
                        if (tryParseOctal(txt, out l))
                        {
                            Value = l;
                        }
                        else
                            e.Cancel = true;
                        break;
                    case BaseNumber.Decimal:
                        // The default integer style also accepts surrounding spaces and a leading
                        // sign, so a text such as "-5" set through Text parses and is clamped to
                        // Minimum.
                        if (Int64.TryParse(txt, out l))
                        {
                            Value = l;
                        }
                        else
                            e.Cancel = true;
                        break;
                    case BaseNumber.Hexadecimal:
                        // HexNumber parsing takes only hex digits, which is why the 0x prefix is
                        // stripped above.
                        if (Int64.TryParse(txt, System.Globalization.NumberStyles.HexNumber,
                            System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out l))
                        {
                            Value = l;
                        }
                        else
                            e.Cancel = true;
                        break;
                }
            }

            // force to add the prefix (when the text is empty and the prefix is displayed)
            if (!updating && 
                settings[baseNumberIndex].DisplayPrefix && 
                (string.IsNullOrEmpty(txtNumber.Text) && empty || !txtNumber.Text.StartsWith(settings[baseNumberIndex].Prefix)))
                    updateText();

            // Marks the text as matching Value so take skips a second parse until the next
            // TextChanged clears the flag.
            validated = true;
        }

        /// <summary>
        /// The radix comes from the digit array's length, 2 here. Convert.ToInt64 throws on a digit
        /// outside the base or on overflow; the exception becomes false with result left at 0.
        /// </summary>
        private static bool tryParseBinary(string value, out Int64 result)
        {
            result = 0;
            bool b = true;
            try
            {
                result = Convert.ToInt64(value, binaryDigits.Length);
            }
            catch (Exception)
            {
                b = false;
            }
            return b;
        }

        /// <summary>
        /// Same as tryParseBinary with radix 8 from octalDigits.
        /// </summary>
        private static bool tryParseOctal(string value, out Int64 result)
        {
            result = 0;
            bool b = true;
            try
            {
                result = Convert.ToInt64(value, octalDigits.Length);
            }
            catch (Exception)
            {
                b = false;
            }
            return b;
        }

        private void txtNumber_TextChanged(object sender, EventArgs e)
        {
            // Every edit marks the text unvalidated. In PadLeft mode each edit is parsed and
            // reformatted at once so the padded width holds. updating blocks the TextChanged that
            // updateText's own write raises, and it also skips the prefix re-add inside Validating
            // because updateText follows anyway.
            validated = false;
            if (!updating && settings[baseNumberIndex].PadLeft)
            {
                updating = true;
                txtNumber_Validating(this, new System.ComponentModel.CancelEventArgs());
                updateText();
                updating = false;
            }
        }

        private void loadComboBaseOption()
        {
            cbBase.Items.Clear();
            // Options order must match the BaseNumber values, because cbBase_SelectedIndexChanged
            // and updateBaseText treat combo index and base value as the same number.
            cbBase.Items.AddRange(Options);
        }

        private void cbBase_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indexes outside 0..3, such as -1 when nothing is selected, change nothing.
            switch (cbBase.SelectedIndex)
            {
                case 0:
                    Base = BaseNumber.Binary;
                    break;
                case 1:
                    Base = BaseNumber.Octet;
                    break;
                case 2:
                    Base = BaseNumber.Decimal;
                    break;
                case 3:
                    Base = BaseNumber.Hexadecimal;
                    break;
            }
        }

        #endregion

        #region Private fields

        private BaseNumberSettings binarySettings;
        private BaseNumberSettings octalSettings;
        private BaseNumberSettings decimalSettings;
        private BaseNumberSettings hexadecimalSettings;

        /// <summary>
        /// Indexed by baseNumberIndex; the index constants below equal the BaseNumber values, so
        /// settings[(int)baseNumber] is that base's entry.
        /// </summary>
        private BaseNumberSettings[] settings;

        private static int BININDEX = 0;
        private static int OCTINDEX = 1;
        private static int DECINDEX = 2;
        private static int HEXINDEX = 3;

        private BaseNumber baseNumber;
        private int baseNumberIndex;
        /// <summary>
        /// step and bigStep are the Up/Down and PageUp/PageDown increments, fixed at 1 and 10 by
        /// the constructor.
        /// </summary>
        private Int64 number, minimum, maximum, step, bigStep;
        /// <summary>
        /// validated means the text has been parsed since its last change.
        /// </summary>
        private bool empty, validated, displayAllBaseConversions;
        private char padLeftChar;
        /// <summary>
        /// Set while TextChanged reformats, to stop the handler running again on its own write.
        /// </summary>
        private bool updating;

        #endregion

        #region Constants

        /// <summary>
        /// Combo items, in BaseNumber order.
        /// </summary>
        public static string[] Options = new string[]
        {
            BIN, OCT, DEC, HEX
        };

        internal static char[] binaryDigits = new char[]
        {
            '0', '1'
        };

        internal static char[] octalDigits = new char[]
        {
            '0', '1', '2', '3', '4', '5', '6', '7'
        };

        internal static char[] decimalDigits = new char[]
        {
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'
        };

        /// <summary>
        /// Both letter cases are accepted for hex input; updateText always writes uppercase.
        /// </summary>
        internal static char[] hexadecimalDigits = new char[]
        {
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 
            'a', 'b', 'c', 'd', 'e', 'f',
            'A', 'B', 'C', 'D', 'E', 'F'
        };

        internal static char[] hexadecimalLetters = new char[]
        {
            'a', 'b', 'c', 'd', 'e', 'f',
            'A', 'B', 'C', 'D', 'E', 'F'
        };

        #endregion

        #region Private components

        private TextBox txtNumber;
        private Button btnBase;
        private System.ComponentModel.IContainer components = null;
        private Panel panelNumber;
        private ComboBox cbBase;
        private Panel panelChooser;
        private ToolTip toolTip1;

        /// <summary>
        /// components owns toolTip1; the child controls are disposed by the base class through the
        /// Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text box fills the left panel and the chooser panel is docked right at 50 pixels.
        /// Both chooser controls fill that panel and only one is visible; the button starts hidden,
        /// so Combo is the starting style. The text box's key, text and validation events are wired
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtNumber = new System.Windows.Forms.TextBox();
            this.btnBase = new System.Windows.Forms.Button();
            this.panelNumber = new System.Windows.Forms.Panel();
            this.cbBase = new System.Windows.Forms.ComboBox();
            this.panelChooser = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelNumber.SuspendLayout();
            this.panelChooser.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtNumber
            // 
            this.txtNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtNumber.Location = new System.Drawing.Point(0, 0);
            this.txtNumber.Name = "txtNumber";
            this.txtNumber.Size = new System.Drawing.Size(86, 20);
            this.txtNumber.TabIndex = 0;
            this.txtNumber.TextChanged += new System.EventHandler(this.txtNumber_TextChanged);
            this.txtNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtNumber_KeyDown);
            this.txtNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNumber_KeyPress);
            this.txtNumber.Validating += new System.ComponentModel.CancelEventHandler(this.txtNumber_Validating);
            // 
            // btnBase
            // 
            this.btnBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnBase.Location = new System.Drawing.Point(0, 0);
            this.btnBase.Name = "btnBase";
            this.btnBase.Size = new System.Drawing.Size(50, 20);
            this.btnBase.TabIndex = 1;
            this.btnBase.UseVisualStyleBackColor = true;
            this.btnBase.Visible = false;
            this.btnBase.Click += new System.EventHandler(this.btnBase_Click);
            // 
            // panelNumber
            // 
            this.panelNumber.Controls.Add(this.txtNumber);
            this.panelNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelNumber.Location = new System.Drawing.Point(0, 0);
            this.panelNumber.Name = "panelNumber";
            this.panelNumber.Size = new System.Drawing.Size(86, 20);
            this.panelNumber.TabIndex = 0;
            // 
            // cbBase
            // 
            this.cbBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbBase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBase.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbBase.FormattingEnabled = true;
            this.cbBase.Location = new System.Drawing.Point(0, 0);
            this.cbBase.Name = "cbBase";
            this.cbBase.Size = new System.Drawing.Size(50, 21);
            this.cbBase.TabIndex = 2;
            this.cbBase.SelectedIndexChanged += new System.EventHandler(this.cbBase_SelectedIndexChanged);
            // 
            // panelChooser
            // 
            this.panelChooser.Controls.Add(this.btnBase);
            this.panelChooser.Controls.Add(this.cbBase);
            this.panelChooser.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelChooser.Location = new System.Drawing.Point(86, 0);
            this.panelChooser.Name = "panelChooser";
            this.panelChooser.Size = new System.Drawing.Size(50, 20);
            this.panelChooser.TabIndex = 3;
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            // 
            // MultipleBaseNumberEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelNumber);
            this.Controls.Add(this.panelChooser);
            this.Name = "MultipleBaseNumberEditor";
            this.Size = new System.Drawing.Size(136, 20);
            this.panelNumber.ResumeLayout(false);
            this.panelNumber.PerformLayout();
            this.panelChooser.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        #endregion

    }

    /// <summary>
    /// Button cycles the base on each click; Combo picks a base from a list.
    /// </summary>
    public enum BaseChooserStyle
    {
        Button,
        Combo
    }

    /// <summary>
    /// The values 0..3 double as indexes into the editor's settings array and combo items, so their
    /// order must not change.
    /// </summary>
    public enum BaseNumber
    {
        Binary,
        Octet,
        Decimal,
        Hexadecimal
    }

    /// <summary>
    /// Per-base display and input options, exposed in the designer through the editor's Config
    /// properties. The editor reads numerals and allowedDigits directly and redraws when
    /// PropertyChanged fires for the active base.
    /// </summary>
    public class BaseNumberSettings : Component
    {

        /// <summary>
        /// Defaults to base 10 with decimal digits and no prefix or suffix.
        /// </summary>
        public BaseNumberSettings()
        {
            initialize(10, MultipleBaseNumberEditor.decimalDigits, "", "");
        }
        public BaseNumberSettings(int value, char[] allowedDigits)
        {
            initialize(value, allowedDigits, "", "");
        }
        public BaseNumberSettings(int value, char[] allowedDigits, string prefix, string suffix)
        {
            initialize(value, allowedDigits, prefix, suffix);
        }

        private void initialize(int value, char[] allowedDigits, string prefix, string suffix)
        {
            this.value = value;
            this.allowedDigits = allowedDigits;
            this.prefix = prefix;
            this.suffix = suffix;
        }

        #region Public members

        /// <summary>
        /// Digit count of Maximum in this base, written by the editor's Maximum setter; it is 0
        /// until a Maximum has been set.
        /// </summary>
        internal int numerals;

        /// <summary>
        /// Occurs when a property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the prefix used by this base number when DisplayPrefix is true.
        /// </summary>
        [Browsable(false),
        Description("Gets the prefix used by this base number when DisplayPrefix is true.")]
        public string Prefix
        {
            get { return prefix; }
            internal set { prefix = value; }
        }

        [Browsable(true),
        DefaultValue(false),
        Category("Appearance"),
        Description("Gets or sets if the prefix should be displayed. Is alway false if there is no preffix.")]
        public bool DisplayPrefix
        {
            get { return displayPrefix; }
            set
            {
                // Requests are ignored while the prefix is empty, so of the editor's four settings
                // only hexadecimal can show one.
                if (displayPrefix != value && !string.IsNullOrEmpty(prefix))
                {
                    displayPrefix = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("DisplayPrefix"));
                }
            }
        }
        
        /// <summary>
        /// Gets the suffix used by this base number when DisplaySuffix is true.
        /// </summary>
        [Browsable(false),
        Description("Gets the sufix used by this base number when DisplayPrefix is true.")]
        public string Suffix
        {
            get { return suffix; }
            internal set { suffix = value; }
        }

        [Browsable(true),
        DefaultValue(false),
        Category("Appearance"),
        Description("Gets or sets if the prefix should be displayed.")]
        public bool DisplaySuffix
        {
            get { return displaySuffix; }
            set 
            {
                // There is no empty-suffix check here; validation skips stripping an empty suffix
                // instead.
                if (displaySuffix != value)
                {
                    displaySuffix = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("DisplaySuffix"));
                }
            }
        }

        [Browsable(true),
        Category("Appearance"),
        Description("Tells how to display the number with padding left character or not.")]
        public bool PadLeft
        {
            get
            {
                return padLeft;
            }
            set
            {
                // Toggling padding fires PropertyChanged so the editor redraws, and it changes how
                // KeyPress and TextChanged treat input.
                if (padLeft != value)
                {
                    padLeft = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("PadLeft"));
                }
            }
        }

        [Browsable(false),
        Description("Gets the base value")]
        public int Value
        {
            // The radix passed to Convert.ToString when formatting: 2, 8, 10 or 16 for the
            // editor's settings.
            get { return value; }
        }

        #endregion

        #region Public fields

        /// <summary>
        /// The characters KeyPress lets through; the editor's settings hold its static digit arrays
        /// themselves, not copies.
        /// </summary>
        internal char[] allowedDigits;

        #endregion

        #region Private fields

        private string prefix;
        private bool displayPrefix;
        private string suffix;
        private bool displaySuffix;
        private bool padLeft;
        private int value;

        #endregion
    }

}
