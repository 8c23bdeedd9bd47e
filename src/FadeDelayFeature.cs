/*
 * Adds reading and writing of a fade-delay value on top of the lighting-level feature. Queued
 * requests clear the FadeDelayTime table and defer the work. A read fetches address 9 of bank
 * 25606 and appends the reply's first data element as a row. A write sends a two-byte entry
 * through the values command of bank 25602.
 */
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using System;
using Utility;

internal class FadeDelayFeature : LightingLevelFeature
{
  public new const string ScriptName = nameof(FadeDelayFeature);
  private const ushort FEATURE_MB = 25606;
  private const byte FADE_DELAY_TIME_ADDR = 9;
  private const byte FADE_DELAY_TIME_CMD = 5;
  private const ushort CONTROLS_CMD_MB = 25602;
  private const byte VALUES_CMD = 107;

  public FadeDelayFeature(ICommunicationManager commManager)
    : base(commManager)
  {
  }

  internal void QueueReadFadeDelayTime(NetworkNode node)
  {
    this.FeatureData[FeatureSet.CorridorMode.FadeDelayTime].Clear();
    this.QueueAction(new Action(() => this.ReadFadeDelayTime(node)), FeatureSet.CorridorMode.FadeDelayTime, ReadWriteStatus.Read, node);
  }

  internal void QueueWriteFadeDelayTime(int fadeDelayTime, NetworkNode node)
  {
    // Values below 0 or above the bound from ConstantTable throw here, before anything is cleared
    // or queued, so existing rows stay intact.
    if (fadeDelayTime < 0 || fadeDelayTime > ConstantTable.Get(5))
      throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, StringTable.Get(25234), StringTable.Get(25275)));
    this.FeatureData[FeatureSet.CorridorMode.FadeDelayTime].Clear();
    this.QueueAction(new Action(() => this.WriteFadeDelayTime(fadeDelayTime, node)), FeatureSet.CorridorMode.FadeDelayTime, ReadWriteStatus.Write, node);
  }

  protected void AppendFadeDelayRow(int fadeDelayTime)
  {
    this.FeatureData[FeatureSet.CorridorMode.FadeDelayTime].Rows.Add(fadeDelayTime);
  }

  protected virtual void ReadFadeDelayTime(NetworkNode node)
  {
    this.ReadMemoryBank(FEATURE_MB, FADE_DELAY_TIME_ADDR, 1, new Action<CommunicationMessage>(this.OnFadeDelayTimeRead), node);
  }

  protected virtual void WriteFadeDelayTime(int fadeDelayTime, NetworkNode node)
  {
    // Byte 0 carries the value and byte 1 selects the fade-delay command, so a delay of 12 goes
    // out as {12, 5}.
    byte[] Data = new byte[2];
    Data[1] = FADE_DELAY_TIME_CMD;
    // Convert.ToByte throws OverflowException for values outside 0 to 255 instead of truncating
    // them.
    Data[0] = Convert.ToByte(fadeDelayTime);
    this.WriteCommandEntry(CONTROLS_CMD_MB, VALUES_CMD, Data, node, true);
  }

  private void OnFadeDelayTimeRead(CommunicationMessage message)
  {
    this.AppendFadeDelayRow(message.Data[0]);
  }
}
