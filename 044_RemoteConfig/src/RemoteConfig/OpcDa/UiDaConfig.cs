using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcDa {
	/// <summary>
	/// This is the single point-of-contact for interaction with the CDA OPC-DA driver.
	/// It stores the main parent model object, which contains the DTO OpcDaConfiguration,
	/// as well as other controls-binding properties and methods that are useful when interacting with the UI.
	/// When web-facing web client interaction is required for advanced dialog features, interaction is done through a
	/// web-facing wrapper for the REST Api.  That wrapper, while it has the same interface as a generated one,
	/// inherits directly from the generated class as a base.
	/// </summary>
	public class UiDaConfig : UiFeatureConfig<OpcDaConfiguration>, INotifyPropertyChanged {
		/// <summary>
		/// New configs start as OPC DA with an empty browse root, and manual item entry copies
		/// names and splits branches on ".".
		/// </summary>
		public UiDaConfig() {
			Type = ParentType.OpcDa;
			RootBrowseItems = new ObservableCollection<OpcDaTreeItem>();

			ManualItemsCopyNames = true;
			ManualRecognizeBranchDelimiters = true;
			ManualBranchDelimiter = ".";

			// The Value codes are not in list order; each list is sorted for display and keeps its
			// own code for each method.
			ReadMethods = new List<OpcDaMethod> {
				new OpcDaMethod {
					Name = "Asynchronous Advise",
					Value = 1
				},
				new OpcDaMethod {
					Name = "Asynchronous Read",
					Value = 3
				},
				new OpcDaMethod {
					Name = "Synchronous Cache Read",
					Value = 2
				},
				new OpcDaMethod {
					Name = "Synchronous Device Read",
					Value = 7
				}
			};

			// The write codes do not match the read codes: Value 2 means asynchronous write here
			// but synchronous cache read in ReadMethods.
			WriteMethods = new List<OpcDaMethod> {
				new OpcDaMethod {
					Name = "Asynchronous Write (DA2)",
					Value = 2
				},
				new OpcDaMethod {
					Name = "Synchronous Write (DA2)",
					Value = 1
				},
				new OpcDaMethod {
					Name = "Asynchronous Write VQT (DA3)",
					Value = 4
				},
				new OpcDaMethod {
					Name = "Synchronous Write VQT (DA3)",
					Value = 3
				}
			};
		}

		/// <summary>
		/// Hosts, Servers and RootBrowseItems are used to fill the UI and are replaced as a whole
		/// when each list is reloaded.
		/// </summary>
		private OpcDaHostList _Hosts;
		public OpcDaHostList Hosts {
			get { return _Hosts; }
			set {
				if (Equals(_Hosts, value)) return;
				_Hosts = value;
				OnPropertyChanged(nameof(Hosts));
			}
		}

		private OpcDaServerList _Servers;
		public OpcDaServerList Servers {
			get { return _Servers; }
			set {
				if (Equals(_Servers, value)) return;
				_Servers = value;
				OnPropertyChanged(nameof(Servers));
			}
		}

		private ObservableCollection<OpcDaTreeItem> _RootBrowseItems;
		public ObservableCollection<OpcDaTreeItem> RootBrowseItems {
			get { return _RootBrowseItems; }
			set {
				if (Equals(_RootBrowseItems, value)) return;
				_RootBrowseItems = value;
				OnPropertyChanged(nameof(RootBrowseItems));
			}
		}

		//the above properties aren't useful for serialization, but are updated to make help populate the UI
		//if we use the defualts as static params, we don't need to dl them from the server

		private List<OpcDaMethod> _ReadMethods;
		/// <summary>
		/// Read and write methods are fixed in the constructor, so they are not fetched from the
		/// server.
		/// </summary>
		public List<OpcDaMethod> ReadMethods {
			get { return _ReadMethods; }
			set {
				if (Equals(_ReadMethods, value)) return;
				_ReadMethods = value;
				OnPropertyChanged(nameof(ReadMethods));
			}
		}

		private List<OpcDaMethod> _WriteMethods;
		public List<OpcDaMethod> WriteMethods {
			get { return _WriteMethods; }
			set {
				if (Equals(_WriteMethods, value)) return;
				_WriteMethods = value;
				OnPropertyChanged(nameof(WriteMethods));
			}
		}

		private bool _ManualItemsCopyNames;
		public bool ManualItemsCopyNames {
			get { return _ManualItemsCopyNames; }
			set {
				if (_ManualItemsCopyNames == value) return;
				_ManualItemsCopyNames = value;
				OnPropertyChanged(nameof(ManualItemsCopyNames));
			}
		}

		private bool _ManualRecognizeBranchDelimiters;
		public bool ManualRecognizeBranchDelimiters {
			get { return _ManualRecognizeBranchDelimiters; }
			set {
				if (_ManualRecognizeBranchDelimiters == value) return;
				_ManualRecognizeBranchDelimiters = value;
				OnPropertyChanged(nameof(ManualRecognizeBranchDelimiters));
			}
		}

		private string _ManualBranchDelimiter;
		public string ManualBranchDelimiter {
			get { return _ManualBranchDelimiter; }
			set {
				// String properties are compared by ordinal value, so setting an equal string
				// raises no notification.
				if (string.Equals(_ManualBranchDelimiter, value)) return;
				_ManualBranchDelimiter = value;
				OnPropertyChanged(nameof(ManualBranchDelimiter));
			}
		}

		private string _SelectedItemId;
		public string SelectedItemId {
			get { return _SelectedItemId; }
			set {
				if (string.Equals(_SelectedItemId, value)) return;
				_SelectedItemId = value;
				OnPropertyChanged(nameof(SelectedItemId));
			}
		}

		private string _SelectedPointName;
		public string SelectedPointName {
			get { return _SelectedPointName; }
			set {
				if (string.Equals(_SelectedPointName, value)) return;
				_SelectedPointName = value;
				OnPropertyChanged(nameof(SelectedPointName));
			}
		}

		/// <summary>
		/// Tells which feature owns this config; the constructor sets it to OpcDa.
		/// </summary>
		public enum ParentType {
			OpcDa,
			ClassicHda
		}

		private ParentType _Type;
		public ParentType Type {
			get { return _Type; }
			set {
				if (_Type == value) return;
				_Type = value;
				OnPropertyChanged(nameof(Type));
			}
		}

		/// <summary>
		/// The server connection the dialog edits; the dialog reads it as Server.
		/// </summary>
		private OpcDaServerConnection _SelectedServer;
		public OpcDaServerConnection SelectedServer {
			get { return _SelectedServer; }
			set {
				if (Equals(_SelectedServer, value)) return;
				_SelectedServer = value;
				OnPropertyChanged(nameof(SelectedServer));
			}
		}
	}
}
