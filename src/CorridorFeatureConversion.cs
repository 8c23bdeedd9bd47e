using System;
using System.Collections.Generic;
using System.Data;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using static Utility.FeatureSet;

/// <summary>
/// Moves corridor feature data between versions 1 and VersionAlwaysEnabled, one step at a time in
/// ascending or descending order.
/// </summary>
internal class CorridorFeatureConversion : IFeatureConversion
{
    private const int INFINITE_VALUE = byte.MaxValue;

    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        // Version 1 data cannot be converted to VersionInitial.
        if (data.FeatureVersion == 1 && targetVersion == CorridorMode.VersionInitial)
        {
            return false;
        }

        if (data.FeatureVersion < 1)
        {
            return false;
        }

        if (data.FeatureVersion > CorridorMode.VersionAlwaysEnabled)
        {
            return false;
        }

        if (targetVersion < 1)
        {
            return false;
        }

        return targetVersion <= CorridorMode.VersionAlwaysEnabled;
    }

    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        if (data.FeatureVersion < targetVersion)
        {
            ConvertUp(data, targetVersion);
        }
        else if (data.FeatureVersion > targetVersion)
        {
            ConvertDown(data, targetVersion);
        }
    }

    /// <summary>
    /// Defines the way to convert the feature data to a higher version number.
    /// </summary>
    /// <param name="data">Feature data that needs to be converted.</param>
    /// <param name="targetVersion">Target version for the conversion.</param>
    /// <returns> Void.</returns>
    private void ConvertUp(FeatureData data, int targetVersion)
    {
        // Version 1 data carries no fade delay item; only its version number changes, which lets
        // the later steps go on from the new version.
        if (data.FeatureVersion == 1 && targetVersion >= CorridorMode.VersionFadeInDelayTimeSeparate)
        {
            ConvertToFadeDelayVersion(data);
        }

        // The checks run in ascending order and each step updates FeatureVersion, so a single call
        // can chain VersionInitial to VersionAlwaysEnabled.
        if (data.FeatureVersion == CorridorMode.VersionInitial)
        {
            if (targetVersion > CorridorMode.VersionInitial)
            {
                ConvertInitialToFadeDelay(data);
            }
        }

        if (data.FeatureVersion == CorridorMode.VersionFadeInDelayTimeSeparate)
        {
            if (targetVersion > CorridorMode.VersionFadeInDelayTimeSeparate)
            {
                ConvertFadeDelayToAlwaysEnabled(data);
            }
        }
    }

    /// <summary>
    /// Defines the way to convert the feature data to a lower version number.
    /// </summary>
    /// <param name="data">Feature data that needs to be converted.</param>
    /// <param name="targetVersion">Target version for the conversion.</param>
    /// <returns> Void.</returns>
    private void ConvertDown(FeatureData data, int targetVersion)
    {
        // The steps run in descending order, so VersionAlwaysEnabled first drops to the fade delay
        // version, then goes further if the target is lower.
        if (data.FeatureVersion == CorridorMode.VersionAlwaysEnabled)
        {
            ConvertAlwaysEnabledToFadeDelay(data);
        }

        if (data.FeatureVersion == CorridorMode.VersionFadeInDelayTimeSeparate)
        {
            if (targetVersion < CorridorMode.VersionFadeInDelayTimeSeparate)
            {
                ConvertFadeDelayToInitial(data);
            }
        }
    }

    private void ConvertToFadeDelayVersion(FeatureData data)
    {
        data.FeatureVersion = CorridorMode.VersionFadeInDelayTimeSeparate;
    }

    private void ConvertInitialToFadeDelay(FeatureData data)
    {
        data.FeatureVersion = CorridorMode.VersionFadeInDelayTimeSeparate;

        var fadeDelayTable = new DataTable(CorridorMode.FadeDelayTime);
        fadeDelayTable.Columns.Add(CorridorMode.FadeDelayTime, typeof(int));
        // A new fade delay item starts at 0 and has exactly one row.
        fadeDelayTable.Rows.Add(0);

        var itemData = new FeatureItemData
        {
            ItemName = CorridorMode.FadeDelayTime,
            FeatureData = fadeDelayTable,
        };

        // Dictionary Add throws if a FadeDelayTime item already exists.
        data.ItemData.Add(itemData.ItemName, itemData);
    }

    private void ConvertFadeDelayToInitial(FeatureData data)
    {
        // The initial version has no FadeDelayTime item, so it is removed.
        data.FeatureVersion = CorridorMode.VersionInitial;
        data.ItemData.Remove(CorridorMode.FadeDelayTime);
    }

    private void ConvertFadeDelayToAlwaysEnabled(FeatureData data)
    {
        data.FeatureVersion = CorridorMode.VersionAlwaysEnabled;

        // Retrieve the feature's current enabled/disabled state
        var enabledMode = new FeatureItemData()
        {
            ItemName = CorridorMode.Enabled,
            FeatureData = new DataTable(CorridorMode.Enabled),
        };

        enabledMode.FeatureData.Columns.Add(CorridorMode.Enabled, typeof(bool));
        // This assumes an ActivationTime item with at least one int row is present; otherwise
        // indexing throws.
        var activationTimeItem = data.ItemData[CorridorMode.ActivationTime];
        var activationTime = (int)activationTimeItem.FeatureData.Rows[0][CorridorMode.ActivationTime];
        // An activation time of 5 means disabled; every other value means enabled.
        bool isEnabled = activationTime != 5;
        enabledMode.FeatureData.Rows.Add(isEnabled);

        data.ItemData.Add(enabledMode.ItemName, enabledMode);
    }

    /// <summary>
    /// Removes the AlwaysEnabled feature item.
    /// </summary>
    /// <param name="data">Feature data that needs to be converted.</param>
    /// <returns> Void.</returns>
    private void ConvertAlwaysEnabledToFadeDelay(FeatureData data)
    {
        data.FeatureVersion = CorridorMode.VersionFadeInDelayTimeSeparate;
        // Remove does nothing if the data has no Enabled item.
        data.ItemData.Remove(CorridorMode.Enabled);
    }
}
