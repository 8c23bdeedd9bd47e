// Stand-in for the host framework's FeatureGenerics library: its shared strings, the stored form
// of a feature's data, the base of a feature's data handler and the interfaces a feature plug-in
// implements.
using System.Collections.Generic;
using System.Data;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureGenerics
{
    public static class FeatureGenericStrings
    {
        public const string Script_FeatureValueNotWithinRange = "The value of {0} is not within the range {1}.";
        public const string Validator_ViewModelIsNull = "The view model is null.";
        public const string Validator_ViewModelTypeIncorrect = "The view model of feature {0} has the wrong type.";
        public const string ViewModel_Seconds = "s";
    }
}

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// A feature's stored data: its version and one item per setting.
    /// </summary>
    public class FeatureData
    {
        public int FeatureVersion { get; set; }

        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    public class FeatureItemData
    {
        public string ItemName { get; set; }

        public DataTable FeatureData { get; set; }
    }

    /// <summary>
    /// Carries a feature's view model to and from the device scripts and the stored data.
    /// </summary>
    public abstract class FeatureDataHandlerBase
    {
        public abstract IFeatureConversion Conversion { get; }

        public abstract void QueueWrite(FeatureScript script, NetworkNode node);

        public abstract void QueueRead(FeatureScript script, NetworkNode node);

        public abstract void ReadScriptData(FeatureScript script);

        public abstract FeatureData GetFeatureData();

        public abstract void SetFeatureData(FeatureData data);
    }
}

namespace FeatureGenerics.Interfaces
{
    public interface IFeatureConversion
    {
        bool ConversionPossible(FeatureData data, int targetVersion);

        void ConvertData(FeatureData data, int targetVersion, List<string> warnings);
    }

    public interface IFeaturePlugin
    {
        string FeatureId { get; }

        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);

        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);

        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);

        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);
    }
}
