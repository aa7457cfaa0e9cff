/*
 * Lets one process hand a PushbuttonPub object to another on the same machine over .NET Remoting.
 * The receiving side calls CreateServer, which registers an HTTP channel with SOAP formatters at
 * full type filtering, publishes PushbuttonPubServer as a singleton well-known service, and stores
 * the channel URL in the current user's registry under commPortKey plus the app name. The sending
 * side calls BroadcastPub, which reads and removes that URL, connects to the service and calls
 * SharePub remotely. SharePub fills the static pbRemotes table, and PbPub waits on the shared lock
 * until an entry for its app name appears.
 */
using System;
using System.Collections;
using System.Threading;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Lifetime;
using Microsoft.Win32;

namespace Mirilix.SDK
{
	/// <summary>
	/// This class manages sharing data between plugin and remote app on a computer.
	/// </summary>
	public class PushbuttonPubServer : MarshalByRefObject
	{
		public PushbuttonPubServer()
		{
		}

		/// <summary>
		/// The first null check skips locking when the entry already exists. The loop re-checks
		/// because PulseAll wakes every waiter, including those waiting for other app names. If one
		/// wait lasts 60000 ms with no pulse, the loop stops and the method returns null. Each
		/// pulse for another name starts a new 60-second wait, so the total time can be longer.
		/// </summary>
		public static PushbuttonPub PbPub(String appName)
		{
			if(pbRemotes[appName] == null)
			{
				lock (syncObject)
				{
					while(pbRemotes[appName] == null)
					{
						if ( ! Monitor.Wait(syncObject, 60000) ) break;
					}
				}
			}

			return pbRemotes[appName] as PushbuttonPub;
		}

		/// <summary>
		/// Runs in the process that called CreateServer, reached through the remoting proxy. A
		/// second call with the same app name replaces the earlier object. PulseAll lets every
		/// blocked PbPub call check its own name again.
		/// </summary>
		public void SharePub(PushbuttonPub pRemotePub, String appName)
		{
			lock (syncObject)
			{
				PushbuttonPubServer.pbRemotes[appName] = pRemotePub;
				Monitor.PulseAll(syncObject);
			}
		}

		public static void CreateServer(String appName)
		{
			try
			{
				// Register a channel
				HttpChannel chan = null;
				SoapClientFormatterSinkProvider client = new SoapClientFormatterSinkProvider();
				SoapServerFormatterSinkProvider server = new SoapServerFormatterSinkProvider();
				server.TypeFilterLevel = TypeFilterLevel.Full;
				Hashtable properties = new Hashtable();
				properties.Add(StringDecoder.Decode("*5(."), 0);
			
				try
				{	
					chan = new HttpChannel(properties, client, server);
					ChannelServices.RegisterChannel(chan);
				}
				catch(Exception e)
				{
					e.ToString();
				}
			
				// Register as an available well-known service
				RemotingConfiguration.RegisterWellKnownServiceType(typeof(PushbuttonPubServer),
					StringDecoder.Decode("\n/)28/..54\n/8\t?(,?("), WellKnownObjectMode.Singleton);
			
				// Only the first channel URI is published, and BroadcastPub appends the service
				// path to it.
				String url = ((ChannelDataStore)chan.ChannelData).ChannelUris[0];
				
				// Create Windows Registry for remoting port
				RegistryKey rkey_AppCurrentUser = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\");
				rkey_AppCurrentUser.SetValue(commPortKey + appName, url);
				rkey_AppCurrentUser.Close();
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err(StringDecoder.Decode("\n/)28/..54\n/8\t?(,?("), failureCreateServer, ex);
			}
		}

		public static void BroadcastPub(PushbuttonPub pPub)
		{
			try
			{
				// Search registry, and look for which app is running PushbuttonPubServer
				String appName = pPub.Plugin.GlobalConversionSettings.AppName;
				RegistryKey rkey_AppCurrentUser = Registry.CurrentUser.OpenSubKey(@"Software\Mirilix Software\",true);
				if(rkey_AppCurrentUser == null)
				{
					PushbuttonPub.log.Log("", StringDecoder.Decode("\u0008?75.34=z\u001C;36?>vz9;445.z659;.?z)?(,?(z*5(.z34z(?=3).(#t"));
					return;
				}
				String url = (String)rkey_AppCurrentUser.GetValue(commPortKey + appName);
				if((url == null)||(url.Length == 0))
				{
					PushbuttonPub.log.Log("", "");
					return;
				}
				// The value is deleted before connecting, so each published URL is used once. A
				// later BroadcastPub for the same app logs and returns until CreateServer writes
				// the value again.
				rkey_AppCurrentUser.DeleteValue(commPortKey + appName, false);
				rkey_AppCurrentUser.Close();
				
				// Register a channel
				IChannel channel;
				SoapClientFormatterSinkProvider client = new SoapClientFormatterSinkProvider();
				SoapServerFormatterSinkProvider server = new SoapServerFormatterSinkProvider();
				server.TypeFilterLevel = TypeFilterLevel.Full;
				// Indicates a dynamically assigned port.
				Hashtable properties = new Hashtable();
				properties.Add(StringDecoder.Decode("*5(."), 0);	
				channel = new HttpChannel(properties, client, server);
				try
				{
					ChannelServices.RegisterChannel(channel);
				}
				catch(RemotingException){}	// raised when register the occupied channel

				// Send PushbuttonPub object
				PushbuttonPubServer appComm = (PushbuttonPubServer) Activator.GetObject(typeof(Mirilix.SDK.PushbuttonPubServer), url + "/PushbuttonPubServer");
				// This call crosses to the server process, and the object is sent with full type
				// filtering.
				appComm.SharePub(pPub, appName);
			} catch (Exception ex) {PushbuttonPub.log.Err("", null, ex);}
		}

		//--------------------------
		//         Variables
		//--------------------------
		
		private static Object syncObject = new Object();
		
		private static Hashtable pbRemotes = new Hashtable();

		private static readonly String commPortKey = StringDecoder.Decode("*8\n/8\t?(,?(\n5(.");

		private static readonly String failureCreateServer = StringDecoder.Decode("\u0019(?;.?\t?(,?(");
	}
}
