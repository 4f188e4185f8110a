/*
 * Holds view state for the Modbus settings screen on top of UiFeatureConfig<ModbusSettings>. That
 * state is the selected client and point map, plus the fixed lists of block kinds and value types
 * to choose from. Each setter compares with Equals and raises PropertyChanged only when the value
 * actually changes. Reset runs the base reset and then clears both selections, leaving the two
 * lists untouched.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Modbus
{
    public class UiModbusConfig : UiFeatureConfig<ModbusSettings>, INotifyPropertyChanged
    {
        private ModbusClientSpec _selectedClient;
        private ObservableCollection<IoBlockTypeDefinition> _ioBlockTypes;
        private ObservableCollection<IoTypeDefinition> _ioTypes;
        private ModbusPointOrRangeMap _selectedPoint;

        public ModbusClientSpec SelectedClient
        {
            get => _selectedClient;
            set
            {
                // Setting the same client again returns early, so bindings get no redundant
                // notification.
                if (Equals(_selectedClient, value)) return;
                _selectedClient = value;
                OnPropertyChanged();
            }
        }
        
        public ObservableCollection<IoBlockTypeDefinition> IoBlockTypes
        {
            get => _ioBlockTypes;
            set
            {
                if (Equals(_ioBlockTypes, value)) return;
                _ioBlockTypes = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<IoTypeDefinition> IoTypes
        {
            get => _ioTypes;
            set
            {
                if (Equals(_ioTypes, value)) return;
                _ioTypes = value;
                OnPropertyChanged();
            }
        }
        public ModbusPointOrRangeMap SelectedPoint
        {
            get => _selectedPoint;
            set
            {
                if (Equals(_selectedPoint, value)) return;
                _selectedPoint = value;
                OnPropertyChanged();
            }
        }

        public UiModbusConfig()
        {
            // These are the four Modbus tables. Each description leads with its conventional
            // address prefix: 0 coils, 1 discrete inputs, 3 input registers, 4 holding registers.
            // The flags follow from that: coils and discrete inputs are discrete, and discrete
            // inputs and input registers are inputs.
            IoBlockTypes = new ObservableCollection<IoBlockTypeDefinition>()
            {
                new IoBlockTypeDefinition(ModbusIoBlockType.MB_DO, "0: Digital Output (coil)", false, true),
                new IoBlockTypeDefinition(ModbusIoBlockType.MB_DI, "1: Digital Input (discrete)", true, true),
                new IoBlockTypeDefinition(ModbusIoBlockType.MB_AI, "3: Analog Input (input register)", true, false),
                new IoBlockTypeDefinition(ModbusIoBlockType.MB_AO, "4: Analog Output (holding register)", false, false)
            };
            
            // Signed integers come first, then unsigned, each by width, then the two floating
            // types. The list order is the order in which they are offered.
            IoTypes = new ObservableCollection<IoTypeDefinition>()
            {
                new IoTypeDefinition(ModbusPointType.Int8, "8-bit Int"),
                new IoTypeDefinition(ModbusPointType.Int16, "16-bit Int"),
                new IoTypeDefinition(ModbusPointType.Int32, "32-bit Int"),
                new IoTypeDefinition(ModbusPointType.Int64, "64-bit Int"),
                new IoTypeDefinition(ModbusPointType.UInt8, "8-bit UInt"),
                new IoTypeDefinition(ModbusPointType.UInt16, "16-bit UInt"),
                new IoTypeDefinition(ModbusPointType.UInt32, "32-bit UInt"),
                new IoTypeDefinition(ModbusPointType.UInt64, "64-bit UInt"),
                new IoTypeDefinition(ModbusPointType.Float, "Float"),
                new IoTypeDefinition(ModbusPointType.Double, "Double"),
            };
        }

        public override void Reset()
        {
            // The base state is reset first. Then the selections are cleared so no client or point
            // from the earlier settings stays selected.
            base.Reset();
            SelectedClient = null;
            SelectedPoint = null;
        }
    }
}
