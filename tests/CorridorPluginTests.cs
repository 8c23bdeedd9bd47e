/*
 * Drives the corridor plug-in end to end against the in-memory CommunicationManager: models come
 * from GetViewModel and InitializeViewModel, are written with one script and read into fresh
 * models with another, and the device log and the bytes of bank 25606 are checked. xUnit makes a
 * new instance per test, so each test starts with its own plug-in, empty log and zeroed banks.
 * Write and Read keep the host's order of queue, execute and, for reads, ReadScriptData. The
 * remaining tests cover stored FeatureData, version conversion and clone, copy and compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using FeatureCorridor;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using Xunit;

namespace FeatureCorridorTests
{
    /// <summary>
    /// Drives the plug-in as the host does: view model, data handler, device script and device.
    /// </summary>
    public class CorridorPluginTests
    {
        private readonly FeatureCorridor.FeatureCorridor plugin = new FeatureCorridor.FeatureCorridor();
        private readonly CommunicationManager device = new CommunicationManager();
        private readonly NetworkNode node = new NetworkNode();

        /// <summary>
        /// Every model goes through InitializeViewModel as the host's would, since the fade delay
        /// checks depend on it.
        /// </summary>
        private CorridorViewModel NewModel(int featureVersion)
        {
            CorridorViewModel model = (CorridorViewModel)plugin.GetViewModel(featureVersion);
            plugin.InitializeViewModel(null, model);
            return model;
        }

        /// <summary>
        /// FadeDelayTime and Enabled keep whatever initialization gave them; tests set them
        /// separately.
        /// </summary>
        private CorridorViewModel NewModel(int featureVersion, int normalLevel, int backGroundLevel, int fadeTime, int prolongTime, int activationTime)
        {
            CorridorViewModel model = NewModel(featureVersion);
            model.NormalLevel.Value = normalLevel;
            model.BackGroundLevel.Value = backGroundLevel;
            model.FadeTime.Value = fadeTime;
            model.ProlongTime.Value = prolongTime;
            model.ActivationTime.Value = activationTime;
            return model;
        }

        /// <summary>
        /// The handler is dropped after queuing, because QueueWrite has already taken the model's
        /// values.
        /// </summary>
        private void Write(string scriptId, CorridorViewModel model)
        {
            FeatureScript script = plugin.GetScript(scriptId, device);
            plugin.GetDataHandler(model).QueueWrite(script, node);
            script.Execute();
        }

        /// <summary>
        /// A fresh model makes every setting the script does not read keep its initial value, which
        /// the test at 883 relies on.
        /// </summary>
        private CorridorViewModel Read(string scriptId, int featureVersion)
        {
            CorridorViewModel model = NewModel(featureVersion);
            FeatureDataHandlerBase handler = plugin.GetDataHandler(model);
            FeatureScript script = plugin.GetScript(scriptId, device);
            handler.QueueRead(script, node);
            script.Execute();
            handler.ReadScriptData(script);
            return model;
        }

        /// <summary>
        /// Row 0, column named by the item, matching how the handler builds each stored item.
        /// </summary>
        private static object Value(FeatureData data, string itemName)
        {
            return data.ItemData[itemName].FeatureData.Rows[0][itemName];
        }

        [Fact]
        public void NewModelHasTheCorridorIdAndSixLabelledSettings()
        {
            // No InitializeViewModel here; the parameter keys differ from the stored item names,
            // as BackGroundLevel against BackgroundLevel.
            FeatureViewModel model = plugin.GetViewModel(4);

            Assert.Equal(FeatureSet.CorridorMode.FeatureId, model.FeatureId);
            Assert.Equal(FeatureSet.CorridorMode.ShortName, model.ReadableName);
            Assert.Equal(4, model.FeatureVersion);
            Assert.Equal(new[] { "NormalLevel", "BackGroundLevel", "FadeTime", "ProlongTime", "ActivationTime", "FadeDelayTime" }, model.Parameters.Keys);
            Assert.Equal(new[] { "Normal level", "Background level", "Fade time", "Prolong time", "Activation time", "Fade delay time" }, model.Parameters.Values.Select(parameter => parameter.Label));
            // The levels have no unit; the three times are in seconds.
            Assert.Equal(new[] { null, null, null, "s", "s", "s" }, model.Parameters.Values.Select(parameter => parameter.Unit));
        }

        [Fact]
        public void InitializeViewModelSetsTheFadeDelayFromVersion3AndRefusesOtherModels()
        {
            Assert.False(NewModel(FeatureSet.CorridorMode.VersionInitial).HasFadeDelayTime);
            Assert.True(NewModel(FeatureSet.CorridorMode.VersionFadeInDelayTimeSeparate).HasFadeDelayTime);

            // A null model and a model of another type are refused with different exceptions.
            Assert.Throws<ArgumentException>(() => plugin.InitializeViewModel(null, null));
            Assert.Throws<InvalidCastException>(() => plugin.InitializeViewModel(null, new OtherViewModel()));
        }

        [Fact]
        public void GetScriptGivesEachScriptForItsIdAndNullForAnUnknownId()
        {
            // Each script's class name equals the id that selects it.
            foreach (string scriptId in new[] { "LightingLevelFeature", "FadeDelayFeature", "CorridorModeFeature" })
                Assert.Equal(scriptId, plugin.GetScript(scriptId, device).GetType().Name);
            Assert.Null(plugin.GetScript("Unknown", device));
        }

        [Fact]
        public void CommandScriptsWriteEachValueWithItsSelectorThroughCommand107()
        {
            // Each setting goes out as command 107 on bank 25602 with data [value, selector];
            // selectors 0 to 4 follow queue order, so NormalLevel 60 gives "60,0" and
            // ActivationTime 30 gives "30,4".
            CorridorViewModel model = NewModel(4, 60, 10, 5, 120, 30);
            model.FadeDelayTime.Value = 3;
            string[] values = { "command 25602:107 = 60,0", "command 25602:107 = 10,1", "command 25602:107 = 5,2", "command 25602:107 = 120,3", "command 25602:107 = 30,4" };

            Write("LightingLevelFeature", model);
            Assert.Equal(values, device.Log);

            device.Log.Clear();
            Write("FadeDelayFeature", model);
            // The fade delay follows as selector 5, and bank 25606 stays all zeros because the
            // device only logs command entries.
            Assert.Equal(values.Append("command 25602:107 = 3,5"), device.Log);
            Assert.All(device.Bank(25606), value => Assert.Equal(0, value));
        }

        [Fact]
        public void CorridorModeScriptWritesEachValueIntoBank25606BetweenUnlockAndLock()
        {
            CorridorViewModel model = NewModel(4, 60, 10, 5, 120, 30);
            model.FadeDelayTime.Value = 3;
            model.Enabled = false;

            Write("CorridorModeFeature", model);

            byte[] expected = { 60, 10, 5, 120, 30, 3, 0 };
            // Each of the seven values gets its own unlock, write and lock; index 0 writes
            // NormalLevel 60 at address 4 and index 6 writes Enabled false as 0 at address 10.
            Assert.Equal(expected.SelectMany((value, index) => new[] { "unlock 25606", $"write 25606:{index + 4} = {value}", "lock 25606" }), device.Log);
            Assert.Equal(expected, device.Bank(25606).Skip(4).Take(7));
        }

        [Fact]
        public void ReadingBringsBank25606IntoANewModel()
        {
            // Seeds addresses 4 to 10 before reading; the last byte, 0, is Enabled.
            new byte[] { 70, 20, 8, 200, 45, 4, 0 }.CopyTo(device.Bank(25606), 4);

            CorridorViewModel model = Read("CorridorModeFeature", 4);

            // Parameter values come in key order, so 4 at address 9 lands in FadeDelayTime.
            Assert.Equal(new[] { 70, 20, 8, 200, 45, 4 }, model.Parameters.Values.Select(parameter => (int)parameter.ValueObject));
            Assert.False(model.Enabled);
        }

        [Fact]
        public void ReadingLeavesWhatTheScriptDoesNotReadAsItWas()
        {
            new byte[] { 70, 20, 8, 200, 45, 4, 0 }.CopyTo(device.Bank(25606), 4);

            // A version 2 model skips the fade delay, so address 9 is never read and the value
            // stays 0.
            CorridorViewModel withoutFadeDelay = Read("CorridorModeFeature", FeatureSet.CorridorMode.VersionInitial);
            Assert.Equal(0, withoutFadeDelay.FadeDelayTime.Value);
            Assert.DoesNotContain("read 25606:9", device.Log);

            // FadeDelayFeature reads the fade delay but not Enabled, so Enabled keeps the true a
            // new version 4 model starts with.
            CorridorViewModel withoutEnabled = Read("FadeDelayFeature", 4);
            Assert.Equal(4, withoutEnabled.FadeDelayTime.Value);
            Assert.True(withoutEnabled.Enabled);
        }

        /// <summary>
        /// Boundary values just outside each range, from both sides for NormalLevel.
        /// </summary>
        [Theory]
        [InlineData("NormalLevel", 0)]
        [InlineData("NormalLevel", 256)]
        [InlineData("BackGroundLevel", -1)]
        [InlineData("FadeTime", 0)]
        [InlineData("ProlongTime", 256)]
        [InlineData("ActivationTime", 256)]
        [InlineData("FadeDelayTime", 6)]
        public void OutOfRangeValuesAreRefusedBeforeAnythingReachesTheDevice(string parameterName, int value)
        {
            CorridorViewModel model = NewModel(4, 60, 10, 5, 120, 30);
            ((Parameter<int>)model.Parameters[parameterName]).Value = value;

            // The range check happens while queuing, so even the valid values queued earlier never
            // reach the log.
            Assert.Throws<ArgumentException>(() => Write("CorridorModeFeature", model));
            Assert.Empty(device.Log);
        }

        [Fact]
        public void ConversionAddsAndRemovesTheVersionedItems()
        {
            FeatureDataHandlerBase handler = plugin.GetDataHandler(NewModel(FeatureSet.CorridorMode.VersionInitial, 60, 10, 5, 120, 5));
            FeatureData data = handler.GetFeatureData();

            // Version 2 to 4 adds FadeDelayTime as 0 and Enabled as false.
            handler.Conversion.ConvertData(data, 4, new List<string>());
            Assert.Equal(4, data.FeatureVersion);
            Assert.Equal(0, Value(data, FeatureSet.CorridorMode.FadeDelayTime));
            Assert.Equal(false, Value(data, FeatureSet.CorridorMode.Enabled));

            // Going back to 2 removes both added items again.
            handler.Conversion.ConvertData(data, 2, new List<string>());
            Assert.Equal(2, data.FeatureVersion);
            Assert.False(data.ItemData.ContainsKey(FeatureSet.CorridorMode.Enabled));
            Assert.False(data.ItemData.ContainsKey(FeatureSet.CorridorMode.FadeDelayTime));

            handler.Conversion.ConvertData(data, 3, new List<string>());
            Assert.Equal(0, Value(data, FeatureSet.CorridorMode.FadeDelayTime));

            // Version 1 data converted to 4 gets Enabled true, unlike version 2 data, which gets
            // false; the conversion from another model's handler works on whatever data it is
            // given.
            FeatureData first = plugin.GetDataHandler(NewModel(1, 60, 10, 5, 120, 30)).GetFeatureData();
            handler.Conversion.ConvertData(first, 4, new List<string>());
            Assert.Equal(4, first.FeatureVersion);
            Assert.Equal(true, Value(first, FeatureSet.CorridorMode.Enabled));
        }

        [Fact]
        public void ConversionIsPossibleWithinVersions1To4ButNotFrom1To2()
        {
            var conversion = plugin.GetDataHandler(NewModel(4)).Conversion;

            // Versions 1 to 4 are accepted on both sides except 1 to 2; 0 and 5 are refused on
            // either side.
            Assert.True(conversion.ConversionPossible(new FeatureData { FeatureVersion = 1 }, 4));
            Assert.False(conversion.ConversionPossible(new FeatureData { FeatureVersion = 1 }, 2));
            Assert.False(conversion.ConversionPossible(new FeatureData { FeatureVersion = 0 }, 4));
            Assert.False(conversion.ConversionPossible(new FeatureData { FeatureVersion = 5 }, 4));
            Assert.False(conversion.ConversionPossible(new FeatureData { FeatureVersion = 4 }, 0));
            Assert.False(conversion.ConversionPossible(new FeatureData { FeatureVersion = 4 }, 5));
        }

        [Fact]
        public void StoredDataLoadsIntoAnEqualModel()
        {
            CorridorViewModel model = NewModel(4, 60, 10, 5, 120, 30);
            model.FadeDelayTime.Value = 3;
            model.Enabled = false;
            CorridorViewModel loaded = NewModel(4);

            // A round trip through GetFeatureData and SetFeatureData must keep all seven items,
            // including Enabled false.
            plugin.GetDataHandler(loaded).SetFeatureData(plugin.GetDataHandler(model).GetFeatureData());

            Assert.True(loaded.EqualsViewModelFromDevice(model, true, true));
        }

        [Fact]
        public void CloneCopyAndCompareKeepToTheirOwnModels()
        {
            CorridorViewModel model = NewModel(4, 60, 10, 5, 120, 30);
            CorridorViewModelData clone = (CorridorViewModelData)model.Clone();

            // The clone must be independent: changing its NormalLevel leaves the model at 60, and
            // only a comparison that includes configuration sees the difference.
            Assert.True(clone.EqualsViewModelFromDevice(model, true, true));
            clone.NormalLevel.Value = 61;
            Assert.Equal(60, model.NormalLevel.Value);
            Assert.False(clone.EqualsViewModelFromDevice(model, false, true));
            Assert.True(clone.EqualsViewModelFromDevice(model, true, false));

            // Copy is expected to refuse a model of another type.
            Assert.Throws<ArgumentException>(() => model.Copy(new OtherViewModel()));

            model.Copy(clone);
            Assert.Equal(61, model.NormalLevel.Value);
            // ProlongTimeInfinite is not one of the six parameters, yet the test expects it to
            // make the models differ.
            clone.ProlongTimeInfinite = true;
            Assert.False(clone.EqualsViewModelFromDevice(model, true, true));
        }

        /// <summary>
        /// Serves only as a model of the wrong type; its members throw if the plug-in ever calls
        /// them.
        /// </summary>
        private class OtherViewModel : FeatureViewModel
        {
            public OtherViewModel()
                : base("Other", "Other", 1, null)
            {
            }

            public override object Clone() => throw new NotSupportedException();

            public override void InitializeParameterDictionary() => throw new NotSupportedException();

            public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration) => throw new NotSupportedException();
        }
    }
}
