using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Reflection;
using System.Configuration;
using System.Linq;
using EvvaTro.BelroRio;
using EvvaTro.BelroRioExtensions;

namespace QuariLor
{
    class QuariLor
    {
        static void Main(string[] args)
        {
            // Index 0 is the executable path, so fewer than two entries means no key=value
            // arguments were passed.
            var argv = Environment.GetCommandLineArgs();

            if (argv == null || argv.Length < 2)
            {
                return;
            }

            Settings objSetting = new Settings(ConfigurationManager.AppSettings["SettingPath"]);
            objSetting.Loaddati(false);

            var type=objSetting.GetType();
            
            foreach (var o in argv)
            {
                // Every '=' splits, so a value containing '=' keeps only the text before its
                // second '='.
                var arrSetting = o.Split('=');
                if (arrSetting.Length > 1)
                {
                    PropertyInfo p = null;
                    // This name is matched case-sensitively after being normalised; all other
                    // names are matched ignoring case.
                    if (string.Equals(arrSetting[0], "rdpPWD", StringComparison.OrdinalIgnoreCase))
                    {
                        arrSetting[0] = "RdpPWD";
                        p = type.GetProperty(arrSetting[0]);
                    }
                    else
                    {
                        p = type.GetProperty(arrSetting[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    }
                    if (!String.IsNullOrEmpty(arrSetting[1]))
                    {
                        try
                        {
                            // Unknown names leave p null and unconvertible values throw; both are
                            // swallowed, leaving the setting unchanged.
                            p.SetValue(objSetting, Convert.ChangeType(arrSetting[1], p.PropertyType), null);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
            if(String.IsNullOrEmpty(objSetting.ServerIp))
            {
                var gateIpAddress = GetTraceRoute("google.com");
                objSetting.ServerIp = gateIpAddress?.ToString() ?? "127.0.0.1";
            }
            // Runs after ServerIp is filled, so it inherits the resolved or loopback address.
            if (String.IsNullOrEmpty(objSetting.WebServerIp))
            {
                objSetting.WebServerIp = objSetting.ServerIp;
            }
            if(String.IsNullOrEmpty(objSetting.ImgSavePath))
            {
                // If VBRPath is unset, this becomes just "\cache".
                objSetting.ImgSavePath = Environment.GetEnvironmentVariable("VBRPath", EnvironmentVariableTarget.Machine) + "\\cache";
            }
            objSetting.Save(false);
        }
        
        public static IPAddress GetTraceRoute(string hostNameOrAddress)
        {
            var buffer = Encoding.ASCII.GetBytes("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
            PingReply reply = null;
            try
            {
                var pingSender = new Ping();
                // TTL 1 makes the first router answer with TtlExpired, so reply.Address is the
                // gateway of the outgoing route, not the target.
                var options = new PingOptions(1, true);
                reply = pingSender.Send(hostNameOrAddress, 5000, buffer, options);
            }
            catch (Exception)
            {

            }
            try
            {
                foreach (var n in
                    NetworkInterface.GetAllNetworkInterfaces().Where(i => i.GetIPProperties().GatewayAddresses.Count > 0))
                {
                    foreach (var gateway in n.GetIPProperties().GatewayAddresses)
                    {
                        // With no ping reply, the first IPv4 address of the first interface that
                        // has a gateway is returned.
                        if (reply?.Address != null)
                        {
                            if (gateway.Address.Equals(reply.Address))
                            {
                                foreach (
                                    var ip4 in
                                    n.GetIPProperties()
                                        .UnicastAddresses.Where(ui => ui.Address.AddressFamily == AddressFamily.InterNetwork))
                                {
                                    return ip4.Address;
                                }
                            }
                        }
                        else
                        {
                            foreach (
                                 var ip4 in
                                 n.GetIPProperties()
                                     .UnicastAddresses.Where(ui => ui.Address.AddressFamily == AddressFamily.InterNetwork))
                            {
                                return ip4.Address;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return null;
        }
    }
}
