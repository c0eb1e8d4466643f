using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using obviro.mm.avt.GraphEditorPlugin.View;
using obviro.mm.avt.GraphEditorPlugin.ViewModels;

namespace obviro.mm.avt.GraphEditorPlugin
{
	/// <summary>
	/// Graph editor plugin assembly
	/// 
	/// Main entry point for the plugin.
	/// </summary>
	public class GraphEditorPluginEx : IGraphEditorPlugin
	{

		/// <summary>
		/// the Graph editor host object provided by ftm
		/// </summary>
		private IGraphEditorHost _graphEditorHost;

		/// <summary>
		/// GetGraphControl
		/// 
		/// Returns the Control (view) of graph editor 
		/// 
		/// </summary>
		/// <param name="deviceId"></param>
		/// <param name="calMode"></param>
		/// <param name="graphControl"></param>
		/// <returns></returns>
		public GEResult GetGraphControl(UInt32 deviceId, CALIBRATION_MODE calMode, out IGraphControl graphControl)
		{
			// A new GraphControl is built on every call, all sharing the same host. The GEResult
			// returned is a freshly constructed one, not a result from the host.
			graphControl = new GraphControl(deviceId, calMode, _graphEditorHost);
			return new GEResult();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="graphEditorHost"></param>
		public GraphEditorPluginEx(IGraphEditorHost graphEditorHost)
		{
			_graphEditorHost = graphEditorHost;
		}

		/// <summary>
		/// Get graph data from graph editor host.
		/// </summary>
		/// <param name="deviceId"></param>
		/// <param name="usecaseGraphData"></param>
		/// <returns></returns>
		public GEResult GetGraphData(UInt32 deviceId,
			out Dictionary<UInt32, IUseCaseGraphData> usecaseGraphData)
		{
			// The output stays null unless the host returns the use-case list with
			// SUCCESS.
			usecaseGraphData = null;
			IList<IUsecaseInfo> availableUsecases;
			GEResult result = _graphEditorHost.GetUseCaseList(deviceId, out availableUsecases);
			if (result.Code == GEResult.ERROR_CODE.SUCCESS)
			{
				usecaseGraphData = new Dictionary<uint, IUseCaseGraphData>();
			}
			else
			{
				return result;
			}

			IUseCaseGraphData data;
			foreach (IUsecaseInfo usecase in availableUsecases)
			{
				data = null;
				// This call's own result is not checked. A use case whose data comes back null is
				// left out, so the dictionary can hold fewer entries than the list. Add throws if
				// two use cases report the same UsecaseId.
				_graphEditorHost.GetUseCaseGraphData(deviceId, usecase.UsecaseId, out data);
				if (data != null)
				{
					usecaseGraphData.Add(usecase.UsecaseId, data);
				}
			}
			// Only the list call's result is returned, so per-use-case failures do not show here.
			return result;
		}

		/// <summary>
		/// Add a created usecase graph data to targetdevice
		/// </summary>
		/// <param name="deviceId"></param>
		/// <param name="usecase"></param>
		/// <param name="payloadMapping"></param>
		/// <returns></returns>
		public GEResult AddUsecaseData(UInt32 deviceId, IUseCaseGraphData usecase,
			Dictionary<UInt32, Dictionary<UInt16, Dictionary<UInt32, byte[]>>> payloadMapping)
		{
			// Passed straight to the host, with the payload mapping handed over as given.
			GEResult result = _graphEditorHost.AddUsecaseData(deviceId,
				usecase, payloadMapping);
			return result;
		}

		/// <summary>
		/// Update usecase data.
		/// </summary>
		/// <param name="deviceId"></param>
		/// <param name="refUsecase"></param>
		/// <param name="targetUsecase"></param>
		/// <param name="payloadMapping"></param>
		/// <returns></returns>
		public GEResult UpdateUsecaseData(UInt32 deviceId, IUseCaseGraphData refUsecase, IUseCaseGraphData targetUsecase,
			Dictionary<UInt32, Dictionary<UInt16, Dictionary<UInt32, byte[]>>> payloadMapping)
		{
			GEResult result = _graphEditorHost.UpdateUsecaseData(deviceId,
				refUsecase, targetUsecase, payloadMapping);
			return result;
		}
	}
}
