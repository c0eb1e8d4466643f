/*
 * Manages an online connection to a phone target through an MSM connection plugin.
 * ConnectToPhoneASync refuses to connect if another process already holds the named mutex for the
 * same phone index. Otherwise it runs the connection on a BackgroundWorker. The worker and the
 * completion handler share m_connectParams. On success the completion handler creates and owns
 * that mutex. DisconnectFromPhone and Close release it, and Close also unhooks plugin events,
 * disposes the communicator, clears cached data and removes the temp folder. GetConnectedPhoneList
 * and DisconnectFromPhone use m_TargetCommunicator, so ConnectToPhoneASync must have set it first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.QACT.Model;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.Diagnostics.Logging;
using ResourcesLibrary;
using System.Xml.Serialization;
using QACT_v3.CodecPluginHost;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Windows.Forms;

namespace obviro.mm.avt.QACT.Model
{
	public partial class OnlineModel : QACTModel, IOnlineModel
	{
		/// <summary>
		/// Base of the cross-process mutex name; the phone index is appended per connection, so
		/// phone index 3 gives "QACT_TargetConnect_3".
		/// </summary>
		private const string TARGET_CONNECT_STR = @"QACT_TargetConnect";
		IConnectedDeviceInfo m_ConnectedDevInfo;
		obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.IMSM_ConnectionPlugin m_TargetCommunicator;
		/// <summary>
		/// Non-null only after a successful connection, and owned from creation;
		/// DisconnectFromPhone or Close releases it and sets it back to null.
		/// </summary>
		System.Threading.Mutex m_targetConnectMutex;
		public event Action NotifyTargetDisconnect;

		public event EventHandler<CPRTCSessionInfoEventArg> OnRTCSessionInfoChanged;
		public event DelegateOnlineConnectionProgressMessage OnOnlineConnectionProgressChanged;
		public event DelegateOnlineConnectionComplete OnOnlineConnectionComplete;
		

		public event DelegateOnlineConnectionRequestWorkspaceFile OnOnlineConnectionRequestWorkspaceFile;
		
		public static bool m_IsSimulationMode = false;
		/// <summary>
		/// Holds the base name until ConnectToPhoneASync rewrites it with the phone index; logging
		/// in Close and Disconnect uses the rewritten name.
		/// </summary>
		private string TARGET_CONNECT_SEMAPHORE_NAME = TARGET_CONNECT_STR;

		/// <summary>
		/// Three-level lookup ending in raw byte arrays; emptied in Close.
		/// </summary>
		Dictionary<uint, Dictionary<PrimaryIndices, Dictionary<IndexIds, byte[]>>> m_heapData;
		string m_tempDirectory;

		private TCVersionInfo m_ACPHVer;
		private uint m_ACPHMaxBufferSize;
		private string m_userProvidedActCoppAppTypeID = "";
		string m_prevActDevID = "";
		string m_prevActCoppID = "";

		private List<AFERTCPresetData> m_afeRTCPresetDataRepository;

		public OnlineModel(ICodecPluginDataProcessor codecPluginDataProcessor) : base()
		{
			m_mode = MODELMODE.ONLINE;
			m_heapData = new Dictionary<uint, Dictionary<PrimaryIndices, Dictionary<IndexIds, byte[]>>>();
			m_afeRTCPresetDataRepository = new List<AFERTCPresetData>();
			m_codecPluginHost = new QACTCodecPluginHost(true, codecPluginDataProcessor);
			// A random subfolder under the system temp path; Close deletes it recursively.
			m_tempDirectory = Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
		}

		public override QACTRESULT Close()
		{
			QACTRESULT res = new QACTRESULT();
			// Handlers are removed before disconnecting and disposing, so the plugin stops calling
			// back into this model.
			if(m_TargetCommunicator != null)
			{
				m_TargetCommunicator.OnPhoneDisconnected -= new EventHandler<CPBaseEventArg>(m_TrgtCmnctr_OnPhoneDisconnected);
				m_TargetCommunicator.OnLogpacketReceived -= new EventHandler<CPLogPacketReceivedEventArg>(m_TargetCommunicator_OnLogpacketReceived);
				m_TargetCommunicator.DisconnectFromDevice();
				m_TargetCommunicator.Dispose();
			}

			if(m_afeRTCPresetDataRepository != null)
			{
				m_afeRTCPresetDataRepository.Clear();
				m_afeRTCPresetDataRepository = null;
			}

			m_heapData.Clear();
			if (m_targetConnectMutex != null)
			{
				m_targetConnectMutex.ReleaseMutex();
				m_targetConnectMutex.Close();
				m_targetConnectMutex = null;
				Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Released Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME);
			}

			// A failed delete, for example when the folder was never created, is only logged, so
			// base.Close still runs.
			try
			{
				System.IO.Directory.Delete(m_tempDirectory, true);
			}
			catch (Exception err)
			{
				Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, @"Error deleting temp directory: ", @err.Message + "\r\n" + @err.StackTrace);
			}

			return base.Close();
		}

		public QACTRESULT GetConnectedPhoneList(ref ConnectedTargetInfo targetInfo)
		{
			QACTRESULT result = new QACTRESULT();
			List<IConnectedDeviceInfo> result_connectInfoList;
			// Queries with the plugin configuration of the device chosen at connect time.
			CPResult cpres = m_TargetCommunicator.GetConnectedDeviceList(new List<IPluginConfiguration>() {m_ConnectedDevInfo.PluginConfiguration}, out result_connectInfoList);
			string errorStr = "";
			if(cpres.Code == CPResult.CP_RESULT.TC_SUCCESS)
			{
				Dictionary<int, string> tmpConnectedPhoneList = new Dictionary<int, string>();
				foreach(IConnectedDeviceInfo devInfo in result_connectInfoList)
				{
					// Only MSM entries are kept, keyed by PhoneIndex; a repeated index would make
					// Dictionary.Add throw.
					if(devInfo is MSMConnectedDeviceInfo)
					{
						MSMConnectedDeviceInfo MSMdevInfo = (MSMConnectedDeviceInfo)devInfo;
						tmpConnectedPhoneList.Add(MSMdevInfo.PhoneIndex, MSMdevInfo.DeviceName);
					}
				}
				targetInfo = new ConnectedTargetInfo(tmpConnectedPhoneList);
			}
			else
			{
				// On failure targetInfo is left as the caller passed it.
				errorStr = "Cannot Connect to phone. " + cpres.Description;
				Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, errorStr);
				result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_FIND_CONNECTED_TARGET, errorStr);
			}

			return result;
		}

		public QACTRESULT DisconnectFromPhone()
		{
			QACTRESULT result = new QACTRESULT();
			string strErr = "";
			CPResult cpres = m_TargetCommunicator.DisconnectFromDevice();

			// If the device disconnect fails, the mutex is kept, so other instances still see this
			// target as taken.
			if(cpres.Code != CPResult.CP_RESULT.TC_SUCCESS)
			{
				strErr = "Cannot disconnect the target." + cpres.Description;
				Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, strErr);
				result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_DISCONNECT, strErr);
			}
			else if (m_targetConnectMutex != null)
			{
				// An exception from ReleaseMutex is logged at information level, and the mutex is
				// still closed and cleared.
				try
				{
					m_targetConnectMutex.ReleaseMutex();
				}
				catch (Exception err)
				{
					Logger.Instance.LogEx(LogMsgTypes.Information, ModelLogTag, "Exception received while releasing Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME, err.Message + "\r\n" + err.StackTrace);
				}

				m_targetConnectMutex.Close();
				m_targetConnectMutex = null;
				Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Released Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME);
			}

			return result;
		}

		/// <summary>
		/// Written by the worker thread, including by the catch in connectionWorker_DoWork, and
		/// read by worker_RunWorkerCompleted.
		/// </summary>
		ConnectToPhoneParams m_connectParams;
		public QACTRESULT ConnectToPhoneASync(IConnectedDeviceInfo connectedDevInfo)
		{
			bool isMutextExist = false;
			try
			{
				m_ConnectedDevInfo = connectedDevInfo;
				m_TargetCommunicator = (IMSM_ConnectionPlugin)m_ConnectedDevInfo.ConnectionPluginRef;
				// The phone index makes the mutex name specific to each target, so different
				// phones can be connected from separate instances.
				TARGET_CONNECT_SEMAPHORE_NAME = TARGET_CONNECT_STR + "_" + ((MSMConnectedDeviceInfo)m_ConnectedDevInfo).PhoneIndex;

				// Attempt to open existing mutex.  If exists, don't connect to phone.
				Mutex.OpenExisting(TARGET_CONNECT_SEMAPHORE_NAME).Close();
				// This is reached only if OpenExisting found the mutex; otherwise it throws, the
				// empty catch swallows the exception, and the flag stays false.
				isMutextExist = true;
				Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Mutex for target connection alrady exists: " + TARGET_CONNECT_SEMAPHORE_NAME);
			}
			catch { }

			if (isMutextExist)
			{
				string str = String.Format("Target is already connected to another instance of QACT.\r\n");
				Logger.Instance.Log(LogMsgTypes.Warning, ModelLogTag, str);
				QACTRESULT res = new QACTRESULT();
				res.SetResult(RESULT.FAILURE, str);
				return res;
			}

			// Spawn BackgroundWorker thread
			BackgroundWorker connectionWorker = new BackgroundWorker();
			connectionWorker.DoWork += new DoWorkEventHandler(connectionWorker_DoWork);
			connectionWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
			connectionWorker.RunWorkerAsync();
			
			// Success here only means the worker started; the real outcome arrives through
			// OnOnlineConnectionComplete.
			return new QACTRESULT();
		}

		void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Create Mutex on target to prevent other QACT instances from connecting
			if (m_connectParams.ConnectionResult.Result == RESULT.SUCCESS)
			{
				string phoneName = m_connectParams.PhoneName;
				m_targetConnectMutex = new Mutex(true, TARGET_CONNECT_SEMAPHORE_NAME);
				Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Created Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME);
			}

			// This is raised for both success and failure with the shared parameters, and it is
			// invoked directly, so a subscriber must be attached.
			OnOnlineConnectionComplete(m_connectParams);
		}
		private void connectionWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Exceptions are turned into a failure result in m_connectParams, so the
				// completion handler reads a result rather than relying on e.Error.
				ConnectToPhoneThreadFunc();
			}
			catch(Exception err)
			{
				QACTRESULT result = new QACTRESULT();
				result.SetResult(RESULT.FAILURE, "Exception while connecting to phone: " + err.Message);
				m_connectParams.ConnectionResult = result;
				Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Exception while connecting to phone: " + err.Message, err.StackTrace);
			}
		}
	}
}
