/*
 * Generic holder for a feature's configuration object and its translation catalog, with change
 * notifications so bound UI follows either. Translation goes through _, which uses the catalog
 * once SetTranslation has built one from a domain, UiConfig.LocaleFolder and a locale's culture.
 * Reset is an empty virtual hook.
 */
using Newtonsoft.Json.Linq;
using NGettext;
using RemoteConfig.Xlate;
using System;
using System.Xml.Serialization;
using Valrotia.NancyApi.Model;
using System.Windows;
using System.ComponentModel;

namespace RemoteConfig
{
	public class UiFeatureConfig<XmlConfigType> : IUiFeatureConfig<XmlConfigType>, INotifyPropertyChanged
	{
		#region Implementation of INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		private XmlConfigType _Config;
		public XmlConfigType Config
		{
			get
			{
				return this._Config;
			}
			set
			{
				if (Object.Equals(this._Config, value))
				{
					return;
				}
				this._Config = value;
				this.OnPropertyChanged("Config");
			}
		}


		private Catalog _I18N;
		public Catalog I18N
		{
			get
			{
				return this._I18N;
			}
			set
			{
				if (Object.Equals(this._I18N, value))
				{
					return;
				}
				this._I18N = value;
				this.OnPropertyChanged("I18N");
			}
		}

		public virtual void Reset()
		{
		}


		/// <summary>
		/// Without a catalog the English text is returned unchanged, so calls work before
		/// SetTranslation.
		/// </summary>
		public virtual string _(string english)
		{
			if (this.I18N != null)
			{
				return this.I18N.GetString(english);
			}
			else
			{
				return english;
			}
		}
		public virtual void SetTranslation(string domain, string locale)
		{
			this.I18N = new Catalog(domain, UiConfig.LocaleFolder, Xlate.Xlate.GetCultureInfo(locale));
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// CallerMemberName fills in the calling property's name when no argument is given.
		/// </summary>
		public virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			var handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}

}
