/*
 * Dialog for editing one Modbus point of a client. The caller passes the application config, the
 * feature config, the client and the point through SetDataContext before showing it. These are
 * bound at three levels: the window to the application config, LayoutRoot to the feature config
 * and ContentRoot to the point. OK closes the dialog only when the point has a name and a parsable
 * address and any range transform yields a usable line. That check also stores the resulting scale
 * and offset on the transform. Closing clears every reference the dialog holds.
 */
using System;
using System.Linq;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Modbus
{
    public partial class ModbusPointDialog : PersistentWindow
    {
        private UiConfig AppConfig;
        private UiModbusConfig FeatureConfig;
        private ModbusClientSpec ClientSpec;
        /// <summary>
        /// Null when the point passed in is not a ModbusPointOrRangeMapEx; validation then accepts
        /// without checking.
        /// </summary>
        private ModbusPointOrRangeMapEx Point;

        public override string TranslationDomain
        {
            get { return "modbus"; }
        }

        public ModbusPointDialog()
        {
            InitializeComponent();
            Closed += ModbusPointDialog_Closed;
            Loaded += ModbusPointDialog_Loaded;

            SetWindowConfiguration("ModbusPointDialogPosition");
        }

        private void ModbusPointDialog_Loaded(object sender, RoutedEventArgs e)
        {
            TBPointName.Focus();

            // SelectAll is queued through the dispatcher, so it runs after this Loaded handler has
            // returned.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                TBPointName.SelectAll();
            }));
        }

        private void ModbusPointDialog_Closed(object sender, EventArgs e)
        {
            // Drops every config, client and point reference and clears the bindings once the
            // window is closed.
            SetDataContext(null, null, null, null);
        }

        public void SetDataContext(UiConfig appConfig, UiModbusConfig featureConfig, ModbusClientSpec clientSpec, ModbusPointOrRangeMap point)
        {
            AppConfig = appConfig;
            FeatureConfig = featureConfig;
            ClientSpec = clientSpec;
            Point = point as ModbusPointOrRangeMapEx;
            DataContext = AppConfig;
            LayoutRoot.DataContext = featureConfig;
            // Binds the original argument rather than the cast field, so the content binds even
            // when Point is null.
            ContentRoot.DataContext = point;
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            if (ValidateCurrentConfiguration())
                DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void CBIoBlock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = CBIoBlock.SelectedItem as IoBlockTypeDefinition;

            // Input blocks force AllowWrite off. Choosing an output block again does not turn it
            // back on.
            if (selected != null && selected.IsInput)
                Point.AllowWrite = false;
        }

        private void CBFloat_Checked(object sender, RoutedEventArgs e)
        {
            var dataType = Point.DataType as ModbusDataTypeEx;

            // A float needs at least 32 bits, so smaller depths are raised to 32 and 64 is left as
            // it is.
            if (dataType.BitDepth == ModbusBitDepth.BitDepth1 ||
                dataType.BitDepth == ModbusBitDepth.BitDepth8 ||
                dataType.BitDepth == ModbusBitDepth.BitDepth16)
                dataType.BitDepth = ModbusBitDepth.BitDepth32;
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (_errorMessage == value)
                    return;
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Bounds are inclusive and true means invalid: val 5 with min 1 and max 4 sets the message
        /// and returns true.
        /// </summary>
        private bool IsInvalidNumberCheck(int val, int min, int max, string message)
        {
            if (val < min || val > max)
            {
                ErrorMessage = message;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the point before OK: it needs a name and an address that parses, and a range
        /// transform needs bounds that give a line. ErrorMessage tells what is wrong.
        /// </summary>
        private bool ValidateCurrentConfiguration()
        {
            // Clears any earlier message, so a passing check leaves none shown.
            ErrorMessage = null;
            if (Point == null)
                return true;
            // A colon in the point name is rejected as well.
            if (IsEmptyStringCheck(Point.PointName, "Enter a point name", false))
                return false;
            string error;
            Point.ParseAddressString(out error);
            if (!string.IsNullOrEmpty(error))
            {
                ErrorMessage = error;
                return false;
            }
            // No transform, or a mode other than Range, skips this step. A successful check also
            // writes Multiply and Add.
            if (Point.Transform?.Mode == ModbusTransformMode.Range && !ComputeLinearFromRange())
            {
                ErrorMessage = "The register range and the point range must each span more than one value";
                return false;
            }
            return true;
        }

        private bool IsEmptyStringCheck(string str, string message, bool allowColon)
        {
            if (String.IsNullOrEmpty(str))
            {
                ErrorMessage = message;
                return true;
            }

            // Returns true for a problem, not for a valid string.
            if (!allowColon && str.Contains(':'))
            {
                ErrorMessage = "Domain and point names may not contain a colon character";
                return true;
            }

            return false;
        }

        private bool ComputeLinearFromRange()
        {
            bool result = false;
            try
            {
                double minModbus = Point.Transform.ModbusMin.Value;
                double maxModbus = Point.Transform.ModbusMax.Value;
                double minPoint = Point.Transform.PointMin.Value;
                // The variable named add holds the slope and goes into Multiply, while multiply
                // holds the offset and goes into Add. Example: register 4..20 to point 0..100
                // gives slope 100/16 = 6.25 and offset 0 − 4 × 6.25 = −25.
                double add = (Point.Transform.PointMax.Value - minPoint) / (maxModbus - minModbus);
                double multiply = minPoint - (minModbus * add);

                // Equal register bounds divide by zero, giving infinity or NaN. Equal point bounds
                // give a slope of 0. In all of these cases the transform is left unchanged.
                if (add != 0 && !Double.IsInfinity(add) && !Double.IsNaN(add))
                {
                    Point.Transform.Multiply = add;
                    Point.Transform.Add = multiply;
                    result = true;
                }
            } 
            catch(Exception)
            {
                // Ignore - range values may be missing
            }
            return result;
        }
    }
}
