/*
 * Manages a corridor-mode feature as a set of per-setting int tables plus queued device actions.
 * The constructor registers one single-column table in FeatureData for each setting, keyed by its
 * CorridorMode name. Each Queue method checks its value where it has one, empties that setting's
 * table, then hands QueueAction a closure that calls the matching abstract Reset or Set member for
 * the node. Subclasses implement those members and can use the Add row helpers to put values back
 * into the same tables.
 */
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System;
using System.Data;
using static Utility.FeatureSet;
using Utility.Types;

internal abstract class CorridorFeature : FeatureScript
{
    /// <summary>
    /// Reset members take only the node. Set members also take a value, and when reached through
    /// the Queue methods that value has already passed the 1 to 255 check.
    /// </summary>
    protected abstract void ResetNormalLevel(NetworkNode node);
    protected abstract void ResetBackgroundLevel(NetworkNode node);
    protected abstract void ResetFadeTime(NetworkNode node);
    protected abstract void ResetProlongTime(NetworkNode node);
    protected abstract void ResetActivationTime(NetworkNode node);
    protected abstract void SetNormalLevel(int normalLevel, NetworkNode node);
    protected abstract void SetBackgroundLevel(int backgroundLevel, NetworkNode node);
    protected abstract void SetFadeTime(int fadeTime, NetworkNode node);
    protected abstract void SetProlongTime(int prolongTime, NetworkNode node);
    protected abstract void SetActivationTime(int activationTime, NetworkNode node);
    /// <summary>
    /// Each table uses the same string as its name, its only column name and its FeatureData key.
    /// The column is typed int, so one int passed to Rows.Add fills the whole row.
    /// </summary>
    internal CorridorFeature(CommLayer.ICommunicationManager commManager) : base(commManager, (CancellationToken)null)
    {
        DataTable table;
        table = new DataTable(CorridorMode.NormalLevel);
        table.Columns.Add(CorridorMode.NormalLevel, typeof(int));
        FeatureData.Add(CorridorMode.NormalLevel, table);
        table = new DataTable(CorridorMode.BackgroundLevel);
        table.Columns.Add(CorridorMode.BackgroundLevel, typeof(int));
        FeatureData.Add(CorridorMode.BackgroundLevel, table);
        table = new DataTable(CorridorMode.FadeDelayTime);
        table.Columns.Add(CorridorMode.FadeDelayTime, typeof(int));
        FeatureData.Add(CorridorMode.FadeDelayTime, table);
        table = new DataTable(CorridorMode.FadeTime);
        table.Columns.Add(CorridorMode.FadeTime, typeof(int));
        FeatureData.Add(CorridorMode.FadeTime, table);
        table = new DataTable(CorridorMode.ProlongTime);
        table.Columns.Add(CorridorMode.ProlongTime, typeof(int));
        FeatureData.Add(CorridorMode.ProlongTime, table);
        table = new DataTable(CorridorMode.ActivationTime);
        table.Columns.Add(CorridorMode.ActivationTime, typeof(int));
        FeatureData.Add(CorridorMode.ActivationTime, table);
    }
    /// <summary>
    /// Resets are queued with ReadWriteStatus.Event, unlike the Write status passed by the Set
    /// methods, and carry no value to check.
    /// </summary>
    internal void QueueNormalLevelReset(NetworkNode node)
    {
        // The table is emptied before the action is queued, so rows from any earlier read or write
        // are gone before the new action runs.
        FeatureData[CorridorMode.NormalLevel].Clear();
        // The lambda captures node, so ResetNormalLevel runs when QueueAction invokes the closure,
        // not inside this method.
        QueueAction(() =>
        {
            this.ResetNormalLevel(node);
        }, CorridorMode.NormalLevel, ReadWriteStatus.Event, node);
    }
    internal void QueueBackgroundLevelReset(NetworkNode node)
    {
        FeatureData[CorridorMode.BackgroundLevel].Clear();
        QueueAction(() =>
        {
            this.ResetBackgroundLevel(node);
        }, CorridorMode.BackgroundLevel, ReadWriteStatus.Event, node);
    }
    internal void QueueFadeTimeReset(NetworkNode node)
    {
        FeatureData[CorridorMode.FadeTime].Clear();
        QueueAction(() =>
        {
            this.ResetFadeTime(node);
        }, CorridorMode.FadeTime, ReadWriteStatus.Event, node);
    }
    internal void QueueProlongTimeReset(NetworkNode node)
    {
        FeatureData[CorridorMode.ProlongTime].Clear();
        QueueAction(() =>
        {
            this.ResetProlongTime(node);
        }, CorridorMode.ProlongTime, ReadWriteStatus.Event, node);
    }
    internal void QueueActivationTimeReset(NetworkNode node)
    {
        FeatureData[CorridorMode.ActivationTime].Clear();
        QueueAction(() =>
        {
            this.ResetActivationTime(node);
        }, CorridorMode.ActivationTime, ReadWriteStatus.Event, node);
    }
    /// <summary>
    /// The check comes first, so a rejected value throws before the table is cleared or anything is
    /// queued, and existing rows stay as they were.
    /// </summary>
    internal void QueueNormalLevelSet(int normalLevel, NetworkNode node)
    {
        // The bounds are inclusive: 1 and 255 pass, while 0 or 256 throw an ArgumentException
        // whose message is formatted with the parameter name and the text "1,255".
        if (normalLevel > 255 || normalLevel < 1) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "normalLevel", "1,255"));
        FeatureData[CorridorMode.NormalLevel].Clear();
        QueueAction(() =>
        {
            this.SetNormalLevel(normalLevel, node);
        }, CorridorMode.NormalLevel, ReadWriteStatus.Write, node);
    }
    /// <summary>
    /// Follows the same check, clear and queue order as QueueNormalLevelSet, using the background
    /// level table.
    /// </summary>
    internal void QueueBackgroundLevelSet(int backgroundLevel, NetworkNode node)
    {
        if (backgroundLevel > 255 || backgroundLevel < 1) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "backgroundLevel", "1,255"));
        FeatureData[CorridorMode.BackgroundLevel].Clear();
        QueueAction(() =>
        {
            this.SetBackgroundLevel(backgroundLevel, node);
        }, CorridorMode.BackgroundLevel, ReadWriteStatus.Write, node);
    }
    /// <summary>
    /// Fade time follows the same pattern and range, clearing and later filling only the FadeTime
    /// table.
    /// </summary>
    internal void QueueFadeTimeSet(int fadeTime, NetworkNode node)
    {
        if (fadeTime > 255 || fadeTime < 1) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "fadeTime", "1,255"));
        FeatureData[CorridorMode.FadeTime].Clear();
        QueueAction(() =>
        {
            this.SetFadeTime(fadeTime, node);
        }, CorridorMode.FadeTime, ReadWriteStatus.Write, node);
    }
    internal void QueueProlongTimeSet(int prolongTime, NetworkNode node)
    {
        // Accepts 1 to 255 inclusive, the values the device's one byte can hold.
        if (prolongTime > 255 || prolongTime < 1) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "prolongTime", "1,255"));
        FeatureData[CorridorMode.ProlongTime].Clear();
        QueueAction(() =>
        {
            this.SetProlongTime(prolongTime, node);
        }, CorridorMode.ProlongTime, ReadWriteStatus.Write, node);
    }
    internal void QueueActivationTimeSet(int activationTime, NetworkNode node)
    {
        // Uses the same inclusive 1 to 255 bounds as the prolong time.
        if (activationTime > 255 || activationTime < 1) throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "activationTime", "1,255"));
        FeatureData[CorridorMode.ActivationTime].Clear();
        QueueAction(() =>
        {
            this.SetActivationTime(activationTime, node);
        }, CorridorMode.ActivationTime, ReadWriteStatus.Write, node);
    }
    /// <summary>
    /// Each helper appends one row to its setting's table without clearing it first. Repeated calls
    /// between Queue calls therefore build up several rows.
    /// </summary>
    protected void AddNormalLevelRow(int normalLevel)
    {
        FeatureData[CorridorMode.NormalLevel].Rows.Add(normalLevel);
    }
    protected void AddBackgroundLevelRow(int backgroundLevel)
    {
        FeatureData[CorridorMode.BackgroundLevel].Rows.Add(backgroundLevel);
    }
    protected void AddFadeTimeRow(int fadeTime)
    {
        FeatureData[CorridorMode.FadeTime].Rows.Add(fadeTime);
    }
    protected void AddProlongTimeRow(int prolongTime)
    {
        FeatureData[CorridorMode.ProlongTime].Rows.Add(prolongTime);
    }
    /// <summary>
    /// Activation time rows go into the table that QueueActivationTimeReset and
    /// QueueActivationTimeSet empty.
    /// </summary>
    protected void AddActivationTimeRow(int activationTime)
    {
        FeatureData[CorridorMode.ActivationTime].Rows.Add(activationTime);
    }
}
