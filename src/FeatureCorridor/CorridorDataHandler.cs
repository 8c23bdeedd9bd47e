/*
 * Moves a corridor view model's settings between device scripts and stored FeatureData. Writing
 * and reading both queue the five level and time settings on the script, then the fade delay only
 * on a FadeDelayFeature for a model that has it, and Enabled only on a CorridorModeFeature. Values
 * read by a script and values from stored data both go through TakeValues, which copies the first
 * row of each item's table into the model by item name.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Utility;

namespace FeatureCorridor
{
  /// <summary>
  /// Carries a corridor view model to and from the device scripts and the stored feature data.
  /// </summary>
  public class CorridorDataHandler : FeatureDataHandlerBase
  {
    /// <summary>
    /// Held by reference: QueueWrite and GetFeatureData read the caller's model at the time of the
    /// call, and ReadScriptData and SetFeatureData write straight into it.
    /// </summary>
    private readonly CorridorViewModel model;

    public CorridorDataHandler(CorridorViewModel model)
    {
      this.model = model;
    }

    public override IFeatureConversion Conversion
    {
      get
      {
        return new CorridorFeatureConversion();
      }
    }

    /// <summary>
    /// A value outside a script's range throws ArgumentException while queuing.
    /// </summary>
    public override void QueueWrite(FeatureScript script, NetworkNode node)
    {
      // Every script given here must be a CorridorFeature, or the cast throws
      // InvalidCastException; Execute later runs the queued settings in this order.
      CorridorFeature feature = (CorridorFeature) script;
      feature.QueueNormalLevelSet(this.model.NormalLevel.Value, node);
      feature.QueueBackgroundLevelSet(this.model.BackGroundLevel.Value, node);
      feature.QueueFadeTimeSet(this.model.FadeTime.Value, node);
      feature.QueueProlongTimeSet(this.model.ProlongTime.Value, node);
      feature.QueueActivationTimeSet(this.model.ActivationTime.Value, node);
      // The fade delay needs both a FadeDelayFeature script and a model that has it, so a version
      // 2 model on that script queues only the five settings.
      if (script is FadeDelayFeature fadeDelayFeature && this.model.HasFadeDelayTime)
        fadeDelayFeature.QueueWriteFadeDelayTime(this.model.FadeDelayTime.Value, node);
      // Enabled is queued on a CorridorModeFeature whatever the model's version.
      if (script is CorridorModeFeature corridorModeFeature)
        corridorModeFeature.QueueWriteEnabled(this.model.Enabled, node);
    }

    public override void QueueRead(FeatureScript script, NetworkNode node)
    {
      CorridorFeature feature = (CorridorFeature) script;
      feature.QueueNormalLevelReset(node);
      feature.QueueBackgroundLevelReset(node);
      feature.QueueFadeTimeReset(node);
      feature.QueueProlongTimeReset(node);
      feature.QueueActivationTimeReset(node);
      // Settings not queued here never appear in the script's FeatureData, so TakeValues leaves
      // them as the model had them.
      if (script is FadeDelayFeature fadeDelayFeature && this.model.HasFadeDelayTime)
        fadeDelayFeature.QueueReadFadeDelayTime(node);
      if (script is CorridorModeFeature corridorModeFeature)
        corridorModeFeature.QueueReadEnabled(node);
    }

    public override void ReadScriptData(FeatureScript script)
    {
      // Only meaningful after the script has executed, since the executed reads are what fill
      // FeatureData.
      this.TakeValues(script.FeatureData);
    }

    /// <summary>
    /// One item per setting, each a table of one column and one row named by the item. The fade
    /// delay is stored only when the model has it, Enabled only from VersionAlwaysEnabled on.
    /// </summary>
    public override FeatureData GetFeatureData()
    {
      FeatureData data = new FeatureData() { FeatureVersion = this.model.FeatureVersion };
      AddItem(data, FeatureSet.CorridorMode.NormalLevel, this.model.NormalLevel.Value);
      AddItem(data, FeatureSet.CorridorMode.BackgroundLevel, this.model.BackGroundLevel.Value);
      AddItem(data, FeatureSet.CorridorMode.FadeTime, this.model.FadeTime.Value);
      AddItem(data, FeatureSet.CorridorMode.ProlongTime, this.model.ProlongTime.Value);
      AddItem(data, FeatureSet.CorridorMode.ActivationTime, this.model.ActivationTime.Value);
      if (this.model.HasFadeDelayTime)
        AddItem(data, FeatureSet.CorridorMode.FadeDelayTime, this.model.FadeDelayTime.Value);
      // With VersionAlwaysEnabled at 4, a version 2 model stores five items, version 3 six (adding
      // the fade delay) and version 4 seven.
      if (this.model.FeatureVersion >= FeatureSet.CorridorMode.VersionAlwaysEnabled)
        AddItem(data, FeatureSet.CorridorMode.Enabled, this.model.Enabled);
      return data;
    }

    public override void SetFeatureData(FeatureData data)
    {
      // Unwraps each stored item to its table so stored data goes through the same TakeValues as
      // script reads; the keys come from a dictionary, so ToDictionary meets no duplicates.
      this.TakeValues(data.ItemData.ToDictionary(item => item.Key, item => item.Value.FeatureData));
    }

    private static void AddItem(FeatureData data, string itemName, object value)
    {
      // The column type follows the value's runtime type, int for the settings and bool for
      // Enabled; adding an item name twice makes Dictionary.Add throw.
      DataTable table = new DataTable(itemName);
      table.Columns.Add(itemName, value.GetType());
      table.Rows.Add(value);
      data.ItemData.Add(itemName, new FeatureItemData() { ItemName = itemName, FeatureData = table });
    }

    /// <summary>
    /// Takes the value of each table that holds a row into the model; a missing or empty table
    /// leaves its setting as it is.
    /// </summary>
    private void TakeValues(Dictionary<string, DataTable> tables)
    {
      // Each cast unboxes, so a table must hold exactly an int (a bool for Enabled); a boxed byte
      // or long throws InvalidCastException.
      TakeValue(tables, FeatureSet.CorridorMode.NormalLevel, value => this.model.NormalLevel.Value = (int) value);
      TakeValue(tables, FeatureSet.CorridorMode.BackgroundLevel, value => this.model.BackGroundLevel.Value = (int) value);
      TakeValue(tables, FeatureSet.CorridorMode.FadeTime, value => this.model.FadeTime.Value = (int) value);
      TakeValue(tables, FeatureSet.CorridorMode.ProlongTime, value => this.model.ProlongTime.Value = (int) value);
      TakeValue(tables, FeatureSet.CorridorMode.ActivationTime, value => this.model.ActivationTime.Value = (int) value);
      // FadeDelayTime is taken whenever a table for it exists, even when the model has no fade
      // delay.
      TakeValue(tables, FeatureSet.CorridorMode.FadeDelayTime, value => this.model.FadeDelayTime.Value = (int) value);
      TakeValue(tables, FeatureSet.CorridorMode.Enabled, value => this.model.Enabled = (bool) value);
    }

    private static void TakeValue(Dictionary<string, DataTable> tables, string itemName, Action<object> take)
    {
      DataTable table;
      if (tables.TryGetValue(itemName, out table) && table.Rows.Count > 0)
        take(table.Rows[0][itemName]);
    }
  }
}
