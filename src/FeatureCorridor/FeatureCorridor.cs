/*
 * Connects the corridor feature to the host: it reports the CorridorMode feature id, creates the
 * view model, data handler and scripts, and applies fade-delay settings from device properties to
 * a view model. GetViewModel ignores its optional id and name and uses the FeatureSet.CorridorMode
 * values.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureCorridor
{
  public class FeatureCorridor : IFeaturePlugin
  {
    public string FeatureId
    {
      get
      {
        return FeatureSet.CorridorMode.FeatureId;
      }
    }

    public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
    {
      // An "as" cast is used here, so a view model of another type reaches the handler as null.
      return new CorridorDataHandler(viewModel as CorridorViewModel);
    }

    /// <summary>
    /// Matches the id against each script's ScriptName and returns null when none matches.
    /// </summary>
    public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
    {
      if (scriptId == LightingLevelFeature.ScriptName)
        return new LightingLevelFeature(commManager);
      if (scriptId == FadeDelayFeature.ScriptName)
        return new FadeDelayFeature(commManager);
      if (scriptId == CorridorModeFeature.ScriptName)
        return new CorridorModeFeature(commManager);
      return null;
    }

    public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
    {
      return new CorridorViewModel(FeatureSet.CorridorMode.FeatureId, FeatureSet.CorridorMode.ShortName, featureVersion);
    }

    public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
    {
      CorridorModelHelper.ValidateAndApplyFadeDelay(properties, viewModel);
    }
  }
}
