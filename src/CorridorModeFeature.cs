/*
 * Extends the fade-delay feature with an enabled flag. It also replaces each value setter with a
 * direct one-byte store into memory bank 25606, at the same addresses the inherited reads use. The
 * constructor registers a bool table under the Enabled key. The queue methods clear that table and
 * defer a read or write. A read's reply is filtered and appended as a row, and every store is
 * bracketed by unlocking and relocking the bank.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System;
using System.Data;
using Utility;

internal class CorridorModeFeature : FadeDelayFeature
{
  public new const string ScriptName = nameof(CorridorModeFeature);
  /// <summary>
  /// This is the same bank number both base classes read from, so a value stored here is the one
  /// their reset and read methods fetch back.
  /// </summary>
  private const ushort FEATURE_MB = 25606;
  private const byte NORMAL_LEVEL_ADDR = 4;
  private const byte BACKGROUND_LEVEL_ADDR = 5;
  private const byte FADE_TIME_INDEX_ADDR = 6;
  private const byte PROLONG_TIME_ADDR = 7;
  private const byte ACTIVATION_TIME_ADDR = 8;
  private const byte FADE_DELAY_TIME_ADDR = 9;
  private const byte ENABLED_ADDR = 10;

  public CorridorModeFeature(ICommunicationManager commManager)
    : base(commManager)
  {
    // The table's single column is bool, so each row holds one flag; the queue methods and the
    // reply handler below all index FeatureData by this key.
    DataTable table = new DataTable(FeatureSet.CorridorMode.Enabled);
    table.Columns.Add(FeatureSet.CorridorMode.Enabled, typeof (bool));
    this.FeatureData.Add(FeatureSet.CorridorMode.Enabled, table);
  }

  internal void QueueReadEnabled(NetworkNode node)
  {
    // The table is emptied before queueing so that rows left from an earlier request are gone when
    // this read's reply is appended.
    this.FeatureData[FeatureSet.CorridorMode.Enabled].Clear();
    this.QueueAction(new Action(() => this.ReadEnabled(node)), FeatureSet.CorridorMode.Enabled, ReadWriteStatus.Read, node);
  }

  internal void QueueWriteEnabled(bool enabled, NetworkNode node)
  {
    // The table is also cleared on write, and WriteEnabled itself appends no row, so the table
    // stays empty until a later read.
    this.FeatureData[FeatureSet.CorridorMode.Enabled].Clear();
    this.QueueAction(new Action(() => this.WriteEnabled(enabled, node)), FeatureSet.CorridorMode.Enabled, ReadWriteStatus.Write, node);
  }

  protected void ReadEnabled(NetworkNode node)
  {
    this.ReadMemoryBank(FEATURE_MB, ENABLED_ADDR, 1, new Action<CommunicationMessage>(this.HandleEnabledMessage), node);
  }

  protected void WriteEnabled(bool enabled, NetworkNode node)
  {
    byte value = (byte)(enabled ? 1 : 0);
    this.UnlockMemoryBank(FEATURE_MB, node);
    byte[] Data = new byte[1];
    Data[0] = value;
    this.WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, Data, node);
    this.LockMemoryBank(FEATURE_MB, node);
  }

  protected override void WriteFadeDelayTime(int fadeDelayTime, NetworkNode node)
  {
    this.UnlockMemoryBank(FEATURE_MB, node);
    byte[] Data = new byte[1];
    // A plain cast keeps only the low byte, so 300 would be stored as 44; each value is range
    // checked when it is queued.
    Data[0] = (byte) fadeDelayTime;
    this.WriteMemoryBank(FEATURE_MB, FADE_DELAY_TIME_ADDR, Data, node);
    this.LockMemoryBank(FEATURE_MB, node);
  }

  /// <summary>
  /// The base setter sends a two-byte command to bank 25602; this override instead stores the level
  /// byte straight at address 4 of the feature bank.
  /// </summary>
  protected override void SetNormalLevel(int normalLevel, NetworkNode node)
  {
    this.UnlockMemoryBank(FEATURE_MB, node);
    byte[] Data = new byte[1];
    Data[0] = (byte) normalLevel;
    this.WriteMemoryBank(FEATURE_MB, NORMAL_LEVEL_ADDR, Data, node);
    this.LockMemoryBank(FEATURE_MB, node);
  }

  protected override void SetBackgroundLevel(int backgroundLevel, NetworkNode node)
  {
    this.UnlockMemoryBank(FEATURE_MB, node);
    byte[] Data = new byte[1];
    Data[0] = (byte) backgroundLevel;
    this.WriteMemoryBank(FEATURE_MB, BACKGROUND_LEVEL_ADDR, Data, node);
    this.LockMemoryBank(FEATURE_MB, node);
  }

  /// <summary>
  /// The byte lands at address 6, which is the address the inherited ResetFadeTime reads, so a
  /// later reset returns what was stored here.
  /// </summary>
  protected override void SetFadeTime(int fadeTime, NetworkNode node)
  {
    this.UnlockMemoryBank(FEATURE_MB, node);
    byte[] Data = new byte[1];
    Data[0] = (byte) fadeTime;
    this.WriteMemoryBank(FEATURE_MB, FADE_TIME_INDEX_ADDR, Data, node);
    this.LockMemoryBank(FEATURE_MB, node);
  }

  protected override void SetProlongTime(int prolongTime, NetworkNode node)
  {
    this.UnlockMemoryBank(FEATURE_MB, node);
    byte[] Data = new byte[1];
    Data[0] = (byte) prolongTime;
    this.WriteMemoryBank(FEATURE_MB, PROLONG_TIME_ADDR, Data, node);
    this.LockMemoryBank(FEATURE_MB, node);
  }

  protected override void SetActivationTime(int activationTime, NetworkNode node)
  {
    this.UnlockMemoryBank(FEATURE_MB, node);
    byte[] Data = new byte[1];
    Data[0] = (byte) activationTime;
    this.WriteMemoryBank(FEATURE_MB, ACTIVATION_TIME_ADDR, Data, node);
    this.LockMemoryBank(FEATURE_MB, node);
  }

  protected void HandleEnabledMessage(CommunicationMessage message)
  {
    // Only a reply from bank 25606 at address 10 adds a row. Its byte maps to true only when it
    // equals 1, so a reply of 0 or 2 both give false.
    if (message.DC == FEATURE_MB && message.Addr == ENABLED_ADDR)
      this.AppendEnabledRow(message.Data[0] == 1);
  }

  protected void AppendEnabledRow(bool enabled)
  {
    this.FeatureData[FeatureSet.CorridorMode.Enabled].Rows.Add(enabled);
  }
}
