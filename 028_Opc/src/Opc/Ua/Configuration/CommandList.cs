/*
 * Describes configuration commands as XML-serializable data and loads or saves such objects as
 * files. A CommandSpec pairs a command type and action with named arguments that can be looked up
 * by name or printed, and a CommandList holds many of them as "command" elements. The generic file
 * helpers use XmlSerializer for any type and report failure as a default value or false instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Opc.Ua.Configuration
{
	#region CommandSpec      
	/// <summary>
	/// This class describes a command with its arguments.
	/// </summary>
	[System.Xml.Serialization.XmlRoot()]
	public class CommandSpec
	{
		#region Field
		[System.Xml.Serialization.XmlAttribute()]
		public CommandType CommandType;
		[System.Xml.Serialization.XmlAttribute()]
		public CommandAction CommandAction;

		[System.Xml.Serialization.XmlElement("args")]
		public System.Collections.Generic.List<CommandArgument> Arguments;
		#endregion

		#region Constructors, Destructor, Initialization		     
		/// <summary>
		/// Construct a CommandSpec.
		/// </summary>
		public CommandSpec()
		{
			// The list starts empty, so the indexer and ToString can iterate without a null check.
			Arguments = new List<CommandArgument>();
		}
		/// <summary>
		/// Arguments arrive as alternating name and value strings: ("a","1","b","2") adds two
		/// arguments, and an odd count makes args[i+1] run past the end.
		/// </summary>
		public CommandSpec(CommandType type, CommandAction action, params string[] args)
			:this()
		{
			this.CommandType = type;
			this.CommandAction = action;

			for (int i = 0; i < args.Length; i+=2)
			{
				Arguments.Add(new CommandArgument(args[i], args[i+1]));
			}
		}
		#endregion
        
		#region Properties
        
		/// <summary> 
		/// indexer 
		/// </summary>
		public string this[string key]  
		{
			get
			{               
				foreach (var item in Arguments)
				{
					// Names match ignoring case under the invariant culture, and the first match
					// wins; null means no argument has that name.
					if (item.Name.Equals(key, StringComparison.InvariantCultureIgnoreCase))
					{
						return item.Value;
					}
				}
                
				return null;
			}
		}

		#endregion

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
            
			// A spec with two arguments yields "Type.Action(x, y)", each argument rendered by its
			// own ToString.
			builder.AppendFormat("{0}.{1}(", CommandType, CommandAction);
			for (int i = 0; i < Arguments.Count; i++)
			{
				var arg = Arguments.ElementAt(i);
				builder.AppendFormat("{0}{1}", (i>0 ? ", ": ""), arg);
			}
			builder.Append(")");

			return builder.ToString();
		}
	}
	#endregion


	[System.Xml.Serialization.XmlRoot()]
	public class CommandList
	{
		#region Field
		[System.Xml.Serialization.XmlElement("command")]
		public System.Collections.Generic.List<CommandSpec> Commands;
		#endregion     

		#region Constructors, Destructor, Initialization		    
		public CommandList()
		{
			Commands = new List<CommandSpec>();
		}
		#endregion

		#region Public Mehtod  
		/// <summary>
		/// Read a configuration file.
		/// </summary>
		/// <typeparam name="SettingsType"></typeparam>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static SettingsType ReadConfigFile<SettingsType>(string filename)
		{
			System.IO.TextReader reader = null;
			SettingsType settings = default(SettingsType);
			// A missing file, or any exception while deserializing (including the
			// InvalidDataException thrown below), leaves default(SettingsType), because the empty
			// catch discards it.
			if (System.IO.File.Exists(filename))
			{
				try
				{
					System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(SettingsType));
					reader = new System.IO.StreamReader(filename);
					if (reader != null)
					{
						settings = (SettingsType)x.Deserialize(reader);
						if (settings == null)
						{
							throw new System.IO.InvalidDataException("Invalid content in configuration file: " + filename);
						}
					}
					else
					{
						throw new System.IO.FileNotFoundException("Could not read configuration file: " + filename);
					}
				}
				catch
				{
				}
				finally
				{
					if (reader != null)
						reader.Close();
				}
			}
			return settings;
		}
		/// <summary>
		/// Save the configuration to file.
		/// </summary>
		/// <typeparam name="SettingsType"></typeparam>
		/// <param name="settings"></param>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static bool WriteConfigFile<SettingsType>(SettingsType settings, string filename)
		{
			System.IO.TextWriter writer = null;
			bool isSuccess = false;
			try
			{
				System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(SettingsType));
				// StreamWriter replaces any existing contents; any failure here is reported only
				// through the false return.
				writer = new System.IO.StreamWriter(filename);
				x.Serialize(writer, settings);
				isSuccess = true;
			}
			catch
			{
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}

			return isSuccess;
		}
		#endregion
	}
}
