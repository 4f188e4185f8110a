/*
 * Turns Modbus client settings into editable objects for the Modbus configuration page and keeps
 * each point linked to its client. ModbusDataTypeEx shows a data type's register layout as one bit
 * depth, worked out from BytesPerAddr, NAddrs and IoBlockType. ModbusConfigControl lets the base
 * class load or reset the configuration, then rebuilds every client's points as
 * ModbusPointOrRangeMapEx objects tied back to their client. Links are released before each reload
 * and set again afterwards. A status timer copies live connection status onto clients by name, and
 * the add and edit dialogs work on a copy that is written back only on OK.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using RestSharp;
using Newtonsoft.Json;

namespace RemoteConfig.Modbus
{
    public class ModbusDataTypeEx : ModbusDataType, INotifyPropertyChanged
    {
        /// <summary>
        /// Read from NumBits, so a discrete block always reports BitDepth1, and 2 addresses of 2
        /// bytes give 32 bits, which is BitDepth32. A layout matching no case, such as 3 addresses
        /// of 2 bytes (48 bits), reports BitDepth16.
        /// </summary>
        public ModbusBitDepth BitDepth
        {
            get
            {
                var result = ModbusBitDepth.BitDepth16;

                if (IsDiscrete)
                    result = ModbusBitDepth.BitDepth1;
                else if (NumBits == 8)
                    result = ModbusBitDepth.BitDepth8;
                else if (NumBits == 16)
                    result = ModbusBitDepth.BitDepth16;
                else if (NumBits == 32)
                    result = ModbusBitDepth.BitDepth32;
                else if (NumBits == 64)
                    result = ModbusBitDepth.BitDepth64;

                return result;
            }
            set
            {
                // Compares against the depth derived from the current layout, so setting the same
                // depth rewrites nothing and raises no notification.
                if (BitDepth == value)
                    return;

                switch (value)
                {
                    // Only BytesPerAddr and NAddrs change here, and IoBlockType does not. On a
                    // non-discrete block this one-byte layout reads back as BitDepth8.
                    case ModbusBitDepth.BitDepth1:
                        BytesPerAddr = 1;
                        NAddrs = 1;
                        break;
                    case ModbusBitDepth.BitDepth8:
                        BytesPerAddr = 1;
                        NAddrs = 1;
                        break;
                    case ModbusBitDepth.BitDepth16:
                        BytesPerAddr = 2;
                        NAddrs = 1;
                        break;
                    case ModbusBitDepth.BitDepth32:
                        BytesPerAddr = 2;
                        NAddrs = 2;
                        break;
                    case ModbusBitDepth.BitDepth64:
                        BytesPerAddr = 2;
                        NAddrs = 4;
                        break;
                }
                // Only BitDepth is announced, although NumWords, NumBytes and NumBits change with
                // it.
                OnPropertyChanged("BitDepth");
            }
        }

        public Int32 NumWords
        {
            // Integer division: 64-bit gives 4 addresses × 2 bytes / 2 = 4 words, while an 8-bit
            // layout gives 1 × 1 / 2 = 0. Discrete blocks skip the nullable .Value reads.
            get { return IsDiscrete ? 1 : (NAddrs.Value * BytesPerAddr.Value)/2; }
        }

        public Int32 NumBytes
        {
            get { return IsDiscrete ? 1 : NAddrs.Value*BytesPerAddr.Value; }
        }

        public Int32 NumBits
        {
            get { return IsDiscrete ? 1 : NumBytes*8; }
        }

        public Boolean IsDiscrete
        {
            get { return IoBlockType == ModbusIoBlockType.MB_DI || IoBlockType == ModbusIoBlockType.MB_DO; }
        }

        /// <summary>
        /// Defaults to one 2-byte analog-output register. BytesPerAddr and NAddrs already give 16
        /// bits, so the final BitDepth assignment finds nothing to change.
        /// </summary>
        public ModbusDataTypeEx()
        {
            BytesPerAddr = 2;
            IoBlockType = ModbusIoBlockType.MB_AO;
            NAddrs = 1;
            Name = "";
            ParseType = 0;
            SignType = ModbusSignType.Signed;
            StringType = ModbusStringType.None;
            SwapBytes = false;
            SwapDwords = false;
            SwapWords = false;
            BitDepth = ModbusBitDepth.BitDepth16;
        }
        /// <summary>
        /// Builds a ModbusDataTypeEx so that copies keep the bit-depth view.
        /// </summary>
        public override ModbusDataType Copy()
        {
            var newType = new ModbusDataTypeEx();
            newType.CopyFrom(this);
            return newType;
        }

        public override void CopyFrom(ModbusDataType other)
        {
            base.CopyFrom(other);
            // After the base copy, the source's derived depth is applied through the setter, which
            // rewrites the layout only if it differs.
            if( other is ModbusDataTypeEx)
                BitDepth = ((ModbusDataTypeEx) other).BitDepth;
        }
    }

    public partial class ModbusConfigControl : ConfigControlBase<ModbusApiWrapper, ModbusSettings, UiModbusConfig>
    {
        public override string FeatureName
        {
            get { return "Modbus"; }
        }

        public override string TranslationDomain
        {
            get { return "modbus"; }
        }

        public override bool UsesStatusTimer
        {
            get { return true; }
        }

        /// <summary>
        /// Throws a NullReferenceException while no configuration is loaded, so callers here use it
        /// only after one exists.
        /// </summary>
        private ModbusClientSettings ClientSettings
        {
            get { return UiFeatureConfig.Config.ClientSettings; }
        }

        public ModbusConfigControl()
        {
            InitializeComponent();
            UiFeatureConfig = new UiModbusConfig();

            OnStatusUpdateTick += ModbusConfigControl_OnStatusUpdateTick;
        }

        private async void ModbusConfigControl_OnStatusUpdateTick(object sender, EventArgs e)
        {
            // If the call yields null, or no configuration is loaded, the tick changes nothing.
            var result = await UiConfig.MakeApiCall<ModbusStatusInformation>(false, () => FeatureApi.GetStatusInformationAsync());

            if (result != null && UiFeatureConfig.Config != null)
            {
                foreach (var client in result.ClientStatusList)
                {
                    // Status is matched by ConnectionName against client Name. Only the first
                    // client with that name is updated, and unmatched entries are ignored.
                    var spec = UiFeatureConfig.Config.ClientSettings.Clients.FirstOrDefault(x => x.Name == client.ConnectionName);
                    if( spec != null )
                        spec.Status = client.Status;
                }
            }
        }

        /// <summary>
        /// Runs after the base class has replaced the configuration, so that every point is a
        /// ModbusPointOrRangeMapEx, which the cast in AssignClientToPoints needs.
        /// </summary>
        private void ReplacePointsWithEx()
        {
            if (UiFeatureConfig.Config == null)
                return;

            foreach (var spec in UiFeatureConfig.Config.ClientSettings.Clients)
            {
                // Takes a snapshot first, because Clear below would empty the collection being
                // copied from.
                List<ModbusPointOrRangeMap> points = new List<ModbusPointOrRangeMap>(spec.Points);

                // Unlinks the old point objects before they are dropped, so they keep no reference
                // to the client.
                DetachClientFromPoints(spec);

                spec.Points.Clear();

                foreach (var point in points)
                {
                    var pointx = new ModbusPointOrRangeMapEx();
                    pointx.CopyFrom(point);
                    spec.Points.Add(pointx);
                }
                AssignClientToPoints(spec);
            }
        }

        private void DetachAllClientsFromPoints()
        {
            if (UiFeatureConfig.Config == null)
                return;

            foreach (var spec in UiFeatureConfig.Config.ClientSettings.Clients)
            {
                DetachClientFromPoints(spec);
            }
        }

        /// <summary>
        /// Points that are not ModbusPointOrRangeMapEx are skipped without error.
        /// </summary>
        private void DetachClientFromPoints(ModbusClientSpec spec)
        {
            foreach (var point in spec.Points)
            {
                if (point is ModbusPointOrRangeMapEx)
                    ((point as ModbusPointOrRangeMapEx)).SetClient(null);
            }
        }

        private void AssignClientToPoints(ModbusClientSpec spec)
        {
            // A hard cast, which throws InvalidCastException if any point has not been rebuilt as
            // ModbusPointOrRangeMapEx.
            foreach (var point in spec.Points)
                ((ModbusPointOrRangeMapEx)point).SetClient(spec);
        }

        public override void ResetConfiguration()
        {
            // Unlinks the points while the old configuration is still reachable. It then resets,
            // rebuilds the points and rebinds the layout to the reset configuration.
            DetachAllClientsFromPoints();
            base.ResetConfiguration();
            ReplacePointsWithEx();
            LayoutRoot.DataContext = UiFeatureConfig;
        }

        public override async Task<bool> RefreshConfiguration()
        {
            // Links are released before the awaited reload. The points are rebuilt and relinked
            // only if the base class reports success.
            DetachAllClientsFromPoints();
            bool result = await base.RefreshConfiguration();
            if (result)
            {
                ReplacePointsWithEx();
            }
            return result;
        }

        private void LVModbusSlaves_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is used, and an empty selection clears
            // SelectedClient.
            if (e.AddedItems.Count > 0)
                UiFeatureConfig.SelectedClient = (ModbusClientSpec)e.AddedItems[0];
            else
                UiFeatureConfig.SelectedClient = null;
        }

        /// <summary>
        /// Adding starts from the defaults below. Editing copies the existing client over them, so
        /// the dialog changes only newSpec until OK.
        /// </summary>
        private void DoAddEditDialog(ModbusClientSpec spec)
        {
            var popup = new ModbusSlaveDialog();
            ModbusClientSpec newSpec = new ModbusClientSpec
            {
                BitOrderReversed = false,
                CanMaskWriteRegister = true,
                CanWriteMultipleCoils = true,
                CanWriteMultipleRegisters = true,
                CanWriteSingleCoil = true,
                CanWriteSingleRegister = true,
                ConnectionRetryMs = 5000,
                DataDomain = "default",
                Host = "localhost",
                IsEnabled = true,
                IsShared = true,
                MaxMessageLength = 256,
                Name = LabelGenerator.Generate("MB", ClientSettings.Clients.Select(x => x.Name).ToList()),
                OneBasedAddressing = false,
                OneBasedBitAddressing = false,
                Points = new System.Collections.ObjectModel.ObservableCollection<ModbusPointOrRangeMap>(),
                PollingRateMs = 1000,
                Port = 502,
                ResponseTimeoutMs = 1000,
                SerializeTransactions = true,
                UnitNumber = 1
            };

            if (spec != null)
            {
                newSpec.CopyFrom(spec);
                // Links the copied points to the copy, so point edits in the dialog see the client
                // being edited.
                AssignClientToPoints(newSpec);
            }

            popup.SetDataContext(UiConfig, UiFeatureConfig, newSpec);

            var popupResult = popup.ShowDialog();

            if (popupResult == true)
            {
                if (spec != null)
                {
                    // On OK the copy's points are unlinked before being copied back, then relinked
                    // to the real client. On cancel they are only unlinked and the copy is
                    // dropped.
                    DetachClientFromPoints(newSpec);
                    spec.CopyFrom(newSpec);
                    AssignClientToPoints(spec);
                }
                else
                    ClientSettings.Clients.Add(newSpec);
            }
            else
                DetachClientFromPoints(newSpec);
        }

        private void BAdd_Click(object sender, RoutedEventArgs e)
        {
            DoAddEditDialog(null);
        }

        private void BEdit_Click(object sender, RoutedEventArgs e)
        {
            if (UiFeatureConfig.SelectedClient != null)
            {
                DoAddEditDialog(UiFeatureConfig.SelectedClient);
            }
        }

        private void BRemove_Click(object sender, RoutedEventArgs e)
        {
            if (UiFeatureConfig.SelectedClient != null)
            {
                // Removes the client object itself. Its points are not unlinked.
                ClientSettings.Clients.Remove(UiFeatureConfig.SelectedClient);
            }
        }

        private void LVModbusSlaves_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (UiFeatureConfig.SelectedClient != null)
                DoAddEditDialog(UiFeatureConfig.SelectedClient);
        }
    }
}
