/*
 * Describes one downloadable file for XML storage: URL, name, change time, checksum and length are
 * written as elements, while the local AbsolutePath and the Md5Sum hashed from that file stay out
 * of the XML. Each setter returns early on an unchanged value and otherwise raises
 * PropertyChanged. Md5Sum is computed on first read and cached until AbsolutePath changes, and
 * RelativeFolder is derived from RelativeUrl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using PropertyChanged;

namespace Valrotia.WebAppDownloadManager
{
	[XmlRoot]
	public class DownloadableFile : INotifyPropertyChanged
	{
		private string _relativeUrl;
		private string _fileName;
		private DateTime _lastChanged;
		private string _checkSum;
		private long _byteLength;
		private string _absolutePath;
		

		[XmlElement]
		public string RelativeUrl
		{
			get { return _relativeUrl; }
			set
			{
				if (string.Equals(_relativeUrl, value, StringComparison.Ordinal)) return;
				_relativeUrl = value;
				// RelativeFolder has no setter and is computed from RelativeUrl, so its change
				// notice has to be raised here.
				OnPropertyChanged("RelativeFolder");
				OnPropertyChanged("RelativeUrl");
			}
		}

		[XmlElement]
		public string FileName
		{
			get { return _fileName; }
			set
			{
				if (string.Equals(_fileName, value, StringComparison.Ordinal)) return;
				_fileName = value;
				OnPropertyChanged("FileName");
			}
		}

		[XmlElement]
		public DateTime LastChanged
		{
			get { return _lastChanged; }
			set
			{
				if (EqualityComparer<DateTime>.Default.Equals(_lastChanged, value)) return;
				_lastChanged = value;
				OnPropertyChanged("LastChanged");
			}
		}

		[XmlElement]
		public string CheckSum
		{
			get { return _checkSum; }
			set
			{
				if (string.Equals(_checkSum, value, StringComparison.Ordinal)) return;
				_checkSum = value;
				OnPropertyChanged("CheckSum");
			}
		}

		[XmlElement]
		public long ByteLength
		{
			get { return _byteLength; }
			set
			{
				if (_byteLength == value) return;
				_byteLength = value;
				OnPropertyChanged("ByteLength");
			}
		}

		[XmlIgnore]
		// ReSharper disable once InconsistentNaming
		public string AbsolutePath
		{
			get { return _absolutePath; }
			set
			{
				if (string.Equals(_absolutePath, value, StringComparison.Ordinal)) return;
				_absolutePath = value;
				// Clearing the cache makes the next Md5Sum read hash the file at the new path;
				// editing the file at the same path leaves the old value cached.
				_Md5Sum = null;
				OnPropertyChanged("Md5Sum");
				OnPropertyChanged("AbsolutePath");
			}
		}

		[XmlIgnore]
		// ReSharper disable once InconsistentNaming
		public string Md5Sum
		{
			get
			{
				// ReSharper disable once InvertIf
				if (string.IsNullOrEmpty(_Md5Sum))
				{
					if (string.IsNullOrEmpty(AbsolutePath))
						throw new NullReferenceException("Absolute path cannot be null");
					// The whole file is read into memory at once before hashing.
					var bytes = File.ReadAllBytes(AbsolutePath);
					_Md5Sum = GetMd5(bytes);
				}
				return _Md5Sum;
			}
		}

		private string GetMd5(byte[] bytes)
		{
			using (var md5 = MD5.Create())
			{
				var strBuild = new StringBuilder();
				// MD5 gives 16 bytes, each written as two lowercase hex digits (byte 10 becomes
				// "0a"), so the result is 32 characters.
				var hash = md5.ComputeHash(bytes);
				for (var i = 0; i < hash.Length; i++)
					strBuild.Append(hash[i].ToString("x2"));
				return strBuild.ToString();
			}
		}

		private string _Md5Sum;

		[XmlIgnore]
		public string RelativeFolder { get { return MakeValidFileName(RelativeUrl); } }

		public DownloadableFile() { }


		/// <summary>
		/// Null or empty input gives "_InvalidName". Otherwise the file and directory parts are
		/// cleaned apart: each run of invalid characters becomes one "_", and trailing dots with
		/// any invalid characters before them become one "_", so "data.." turns into "data_". The
		/// directory uses the invalid-path set, which keeps separators.
		/// </summary>
		public static string MakeValidFileName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return "_InvalidName";

			var directory = Path.GetDirectoryName(name);

			var file = Path.GetFileName(name);

			var invalidFileChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
			var invalidFileRegExStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidFileChars);
			file = Regex.Replace(file, invalidFileRegExStr, "_");

			var invalidDirChars = Regex.Escape(new string(Path.GetInvalidPathChars()));
			var invalidDirRegExStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidDirChars);
			var dir = Regex.Replace(directory, invalidDirRegExStr, "_");

			return Path.Combine(dir, file);
		}

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;

		// ReSharper disable once InconsistentNaming
		// ReSharper disable once TooManyDeclarations
		public virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate first keeps a handler removed on another thread between check
			// and call from causing a null invocation.
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
