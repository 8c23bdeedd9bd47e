/*
 * Reads and writes five lighting settings on a network node: normal and background level, and
 * fade, prolong and activation time. Each Reset method reads one byte from bank 25606 at its own
 * address. Its reply handler then passes the value to the matching base method, such as
 * AddNormalLevelRow. Each setter instead sends a two-byte entry through the values command of bank
 * 25602. The value goes in byte 0 and a selector from 0 to 4 goes in byte 1.
 */
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System;
using System.Collections.Generic;

internal class LightingLevelFeature : CorridorFeature
{
  public const string ScriptName = nameof(LightingLevelFeature);
  private const ushort FEATURE_MB = 25606;
  private const byte NORMAL_LEVEL_ADDR = 4;
  private const byte BACKGROUND_LEVEL_ADDR = 5;
  private const byte FADE_TIME_ADDR = 6;
  private const byte PROLONG_TIME_ADDR = 7;
  private const byte ACTIVATION_TIME_ADDR = 8;
  private const byte NORMAL_LVL_CMD = 0;
  private const byte BACKGROUND_LVL_CMD = 1;
  private const byte FADE_TIME_CMD = 2;
  private const byte PROLONG_TIME_CMD = 3;
  private const byte ACTIVATION_TIME_CMD = 4;
  private const ushort CONTROLS_CMD_MB = 25602;
  private const byte VALUES_CMD = 107;

  public LightingLevelFeature(ICommunicationManager commManager)
    : base(commManager)
  {
  }

  /// <summary>
  /// Only the feature bank is listed, and a new list is built on each call.
  /// </summary>
  public override List<ushort> UsedMemoryBanks()
  {
    return new List<ushort>()
    {
      FEATURE_MB
    };
  }

  /// <summary>
  /// Nothing is written here: the byte at address 4 is read, and the reply handler appends it as a
  /// row.
  /// </summary>
  protected override void ResetNormalLevel(NetworkNode node)
  {
    this.ReadMemoryBank(FEATURE_MB, NORMAL_LEVEL_ADDR, 1, new Action<CommunicationMessage>(this.OnNormalLevelRead), node);
  }

  protected override void ResetBackgroundLevel(NetworkNode node)
  {
    this.ReadMemoryBank(FEATURE_MB, BACKGROUND_LEVEL_ADDR, 1, new Action<CommunicationMessage>(this.OnBackgroundLevelRead), node);
  }

  protected override void ResetFadeTime(NetworkNode node)
  {
    this.ReadMemoryBank(FEATURE_MB, FADE_TIME_ADDR, 1, new Action<CommunicationMessage>(this.OnFadeTimeRead), node);
  }

  protected override void ResetProlongTime(NetworkNode node)
  {
    this.ReadMemoryBank(FEATURE_MB, PROLONG_TIME_ADDR, 1, new Action<CommunicationMessage>(this.OnProlongTimeRead), node);
  }

  protected override void ResetActivationTime(NetworkNode node)
  {
    this.ReadMemoryBank(FEATURE_MB, ACTIVATION_TIME_ADDR, 1, new Action<CommunicationMessage>(this.OnActivationTimeRead), node);
  }

  protected override void SetNormalLevel(int normalLevel, NetworkNode node)
  {
    // For a normal level of 80 the entry is {80, 0}. Background, fade, prolong and activation use
    // selectors 1 to 4 in the same way.
    byte[] Data = new byte[2];
    Data[1] = NORMAL_LVL_CMD;
    // Convert.ToByte throws OverflowException outside 0 to 255 rather than wrapping, so an
    // out-of-range level fails this call.
    Data[0] = Convert.ToByte(normalLevel);
    this.WriteCommandEntry(CONTROLS_CMD_MB, VALUES_CMD, Data, node, true);
  }

  protected override void SetBackgroundLevel(int backgroundLevel, NetworkNode node)
  {
    byte[] Data = new byte[2];
    Data[1] = BACKGROUND_LVL_CMD;
    Data[0] = Convert.ToByte(backgroundLevel);
    this.WriteCommandEntry(CONTROLS_CMD_MB, VALUES_CMD, Data, node, true);
  }

  protected override void SetFadeTime(int fadeTime, NetworkNode node)
  {
    byte[] Data = new byte[2];
    Data[1] = FADE_TIME_CMD;
    Data[0] = Convert.ToByte(fadeTime);
    this.WriteCommandEntry(CONTROLS_CMD_MB, VALUES_CMD, Data, node, true);
  }

  protected override void SetProlongTime(int prolongTime, NetworkNode node)
  {
    byte[] Data = new byte[2];
    Data[1] = PROLONG_TIME_CMD;
    Data[0] = Convert.ToByte(prolongTime);
    this.WriteCommandEntry(CONTROLS_CMD_MB, VALUES_CMD, Data, node, true);
  }

  /// <summary>
  /// Selector 4 is ACTIVATION_TIME_CMD. The CorridorModeFeature override replaces this with a
  /// direct store at address 8.
  /// </summary>
  protected override void SetActivationTime(int activationTime, NetworkNode node)
  {
    byte[] Data = new byte[2];
    Data[1] = ACTIVATION_TIME_CMD;
    Data[0] = Convert.ToByte(activationTime);
    this.WriteCommandEntry(CONTROLS_CMD_MB, VALUES_CMD, Data, node, true);
  }

  /// <summary>
  /// Only the first element of the reply data is used as the setting's value.
  /// </summary>
  private void OnNormalLevelRead(CommunicationMessage message)
  {
    this.AddNormalLevelRow(message.Data[0]);
  }

  private void OnBackgroundLevelRead(CommunicationMessage message)
  {
    this.AddBackgroundLevelRow(message.Data[0]);
  }

  private void OnFadeTimeRead(CommunicationMessage message)
  {
    this.AddFadeTimeRow(message.Data[0]);
  }

  private void OnProlongTimeRead(CommunicationMessage message)
  {
    this.AddProlongTimeRow(message.Data[0]);
  }

  private void OnActivationTimeRead(CommunicationMessage message)
  {
    this.AddActivationTimeRow(message.Data[0]);
  }
}
