using System;
using System.IO;
using EvvaTro.SystemInterfaces;
using EvvaTro.TalredexSystemLog;
using Newtonsoft.Json;

namespace EvvaTro.BelroRioExtensions
{
	/// <summary>
	/// Caricamento e salvataggio della configurazione; Loaddati e Save ritornano true in caso di errore.
	/// </summary>
	public static class SettingsExtensions
	{
		public static string Serialize(this ISettings settings)
		{
			return JsonConvert.SerializeObject(settings, Formatting.Indented);
		}

		public static bool Loaddati(this ISettings settings, bool test)
		{
			try
			{
				settings.FillWith(File.ReadAllText(ConfigFile(settings, test)));
				return false;
			}
			catch (Exception ex)
			{
				TalredexLogger.Instance().Error("Settings load error from " + ConfigFile(settings, test), ex);
				return true;
			}
		}

		public static bool Loaddati(this ISettings settings, string json)
		{
			try
			{
				settings.FillWith(json);
				return false;
			}
			catch (Exception ex)
			{
				TalredexLogger.Instance().Error("Settings load error", ex);
				return true;
			}
		}

		public static bool Save(this ISettings settings, bool test)
		{
			try
			{
				File.WriteAllText(ConfigFile(settings, test), settings.Serialize());
				return false;
			}
			catch (Exception ex)
			{
				TalredexLogger.Instance().Error("Settings save error to " + ConfigFile(settings, test), ex);
				return true;
			}
		}

		private static string ConfigFile(ISettings settings, bool test)
		{
			return settings.BasePathOfConfig + (test ? "Settings.test.cfg" : "Settings.cfg");
		}
	}
}
