/*
 * Holds the corridor feature's settings as named integer parameters in the base class's Parameters
 * dictionary, and exposes typed properties that look each one up by key. The public constructor
 * builds that dictionary and then sets each parameter's minimum, maximum and starting value from
 * ConstantTable. The private copy constructor builds a fresh dictionary and leaves filling it to
 * base.Copy. ProlongTimeInfinite lives outside the dictionary, so Clone, Copy and
 * EqualsViewModelFromDevice each carry or compare it themselves before handing over to the base
 * class.
 */
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;

namespace FeatureCorridor
{
  public class CorridorViewModelData : FeatureViewModel
  {
    private const int DELAY_TIME_MULTIPLY_FACTOR = 10;
    private const int PROLONG_TIME_MULTIPLY_FACTOR = 10;

    public CorridorViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
      : base(featureId, readableName, featureVersion, featureIdExtension)
    {
      // This has to run first, because every cast below indexes Parameters by key and needs the
      // entries to exist already.
      this.InitializeParameterDictionary();
      ((Parameter<int>) Parameters[ParameterNames.NormalLevelName]).Min = ConstantTable.Get(17);
      ((Parameter<int>) Parameters[ParameterNames.NormalLevelName]).Max = ConstantTable.Get(6);
      ((Parameter<int>) Parameters[ParameterNames.NormalLevelName]).Value = ConstantTable.Get(6);
      ((Parameter<int>) Parameters[ParameterNames.BackGroundLevelName]).Min = ConstantTable.Get(17);
      ((Parameter<int>) Parameters[ParameterNames.BackGroundLevelName]).Max = ConstantTable.Get(6);
      ((Parameter<int>) Parameters[ParameterNames.BackGroundLevelName]).Value = ConstantTable.Get(18);
      ((Parameter<int>) Parameters[ParameterNames.FadeTimeName]).Min = 0;
      ((Parameter<int>) Parameters[ParameterNames.FadeTimeName]).Max = ConstantTable.Get(8);
      ((Parameter<int>) Parameters[ParameterNames.FadeTimeName]).Value = ConstantTable.Get(19);
      ((Parameter<int>) Parameters[ParameterNames.ProlongTimeName]).Min = 0;
      ((Parameter<int>) Parameters[ParameterNames.ProlongTimeName]).Max = ConstantTable.Get(6);
      ((Parameter<int>) Parameters[ParameterNames.ProlongTimeName]).Value = ConstantTable.Get(20);
      // This flag is kept outside the parameter dictionary, so it gets its own default here next
      // to the ProlongTime range.
      this.ProlongTimeInfinite = false;
      ((Parameter<int>) Parameters[ParameterNames.ActivationTimeName]).Min = 0;
      ((Parameter<int>) Parameters[ParameterNames.ActivationTimeName]).Max = ConstantTable.Get(6);
      ((Parameter<int>) Parameters[ParameterNames.ActivationTimeName]).Value = ConstantTable.Get(21);
      ((Parameter<int>) Parameters[ParameterNames.FadeDelayTimeName]).Min = 0;
      ((Parameter<int>) Parameters[ParameterNames.FadeDelayTimeName]).Max = ConstantTable.Get(5);
      ((Parameter<int>) Parameters[ParameterNames.FadeDelayTimeName]).Value = 0;
      // The feature starts enabled exactly when this table entry is non-zero.
      _enabled = ConstantTable.Get(2) != 0;
    }

    /// <summary>
    /// Used only by Clone. The two flags are set directly, and then a new dictionary gives the
    /// clone its own Parameter objects. The call goes to base.Copy rather than this.Copy, so the
    /// constructor raises no change notification.
    /// </summary>
    private CorridorViewModelData(CorridorViewModelData model)
      : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
    {
      this.HasFadeDelayTime = model.HasFadeDelayTime;
      this.ProlongTimeInfinite = model.ProlongTimeInfinite;
      this.InitializeParameterDictionary();
      base.Copy(model);
    }

    /// <summary>
    /// Fixed at 10 for every instance. It is exposed so that callers read the factor from the
    /// model.
    /// </summary>
    public int DelayTimeMultiplyFactor
    {
      get
      {
        return DELAY_TIME_MULTIPLY_FACTOR;
      }
    }

    /// <summary>
    /// Also fixed at 10, independent of the delay factor.
    /// </summary>
    public int ProlongTimeMultiplyFactor
    {
      get
      {
        return PROLONG_TIME_MULTIPLY_FACTOR;
      }
    }

    /// <summary>
    /// Among the members shown, only the copy constructor sets this flag. Copy and
    /// EqualsViewModelFromDevice ignore it.
    /// </summary>
    public bool HasFadeDelayTime
    {
      get;
      set;
    }

    public bool ProlongTimeInfinite
    {
      get;
      set;
    }

    /// <summary>
    /// Each accessor below casts its dictionary entry to Parameter&lt;int&gt;. That cast holds
    /// because InitializeParameterDictionary stores exactly these six keys as Parameter&lt;int&gt;.
    /// </summary>
    public Parameter<int> NormalLevel
    {
      get
      {
        return (Parameter<int>) this.Parameters[ParameterNames.NormalLevelName];
      }
    }

    public Parameter<int> BackGroundLevel
    {
      get
      {
        return (Parameter<int>) this.Parameters[ParameterNames.BackGroundLevelName];
      }
    }

    public Parameter<int> FadeTime
    {
      get
      {
        return (Parameter<int>) this.Parameters[ParameterNames.FadeTimeName];
      }
    }

    public Parameter<int> ProlongTime
    {
      get
      {
        return (Parameter<int>) this.Parameters[ParameterNames.ProlongTimeName];
      }
    }

    public Parameter<int> ActivationTime
    {
      get
      {
        return (Parameter<int>) this.Parameters[ParameterNames.ActivationTimeName];
      }
    }

    public Parameter<int> FadeDelayTime
    {
      get
      {
        return (Parameter<int>) this.Parameters[ParameterNames.FadeDelayTimeName];
      }
    }

    /// <summary>
    /// Returns a new instance built by the private copy constructor, not the same object.
    /// </summary>
    public override object Clone()
    {
      return new CorridorViewModelData(this);
    }

    public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
    {
      CorridorViewModelData corridorViewModelData = other as CorridorViewModelData;
      // Returns false for null or for any other view model type, and also when only the
      // infinite-prolong flag differs. The base parameter comparison runs only after both checks
      // pass.
      if (corridorViewModelData == null || this.ProlongTimeInfinite != corridorViewModelData.ProlongTimeInfinite)
        return false;
      return base.EqualsWithParams(other, compareEnable, compareConfiguration);
    }

    public override void Copy(FeatureViewModel model)
    {
      CorridorViewModelData corridorViewModelData = model as CorridorViewModelData;
      // Rejects null as well as other types, because a failed as-cast yields null.
      if (corridorViewModelData == null)
        throw new ArgumentException("Wrong model type!");
      this.ProlongTimeInfinite = corridorViewModelData.ProlongTimeInfinite;
      base.Copy(model);
      // Raised last, once both the flag and the base state hold the new values.
      this.InvokeViewModelChanged(false);
    }

    /// <summary>
    /// Sealed because both constructors call it. That stops a further subclass override from
    /// running before the subclass constructor has run.
    /// </summary>
    public sealed override void InitializeParameterDictionary()
    {
      Dictionary<string, Parameter> dictionary = new Dictionary<string, Parameter>()
      {
        {
          ParameterNames.NormalLevelName,
          new Parameter<int>(ParameterNames.NormalLevelName, Strings.NormalLevelLabel)
        },
        {
          ParameterNames.BackGroundLevelName,
          new Parameter<int>(ParameterNames.BackGroundLevelName, Strings.BackGroundLevelLabel)
        },
        {
          ParameterNames.FadeTimeName,
          new Parameter<int>(ParameterNames.FadeTimeName, Strings.FadeTimeLabel)
        }
      };
      // Only the three time parameters get a seconds unit. The two levels and FadeTime have none.
      Parameter<int> prolongTime = new Parameter<int>(ParameterNames.ProlongTimeName, Strings.ProlongTimeLabel);
      prolongTime.Unit = FeatureGenericStrings.ViewModel_Seconds;
      dictionary.Add(ParameterNames.ProlongTimeName, prolongTime);
      Parameter<int> activationTime = new Parameter<int>(ParameterNames.ActivationTimeName, Strings.ActivationTimeLabel);
      activationTime.Unit = FeatureGenericStrings.ViewModel_Seconds;
      dictionary.Add(ParameterNames.ActivationTimeName, activationTime);
      Parameter<int> fadeDelayTime = new Parameter<int>(ParameterNames.FadeDelayTimeName, Strings.FadeDelayTimeLabel);
      fadeDelayTime.Unit = FeatureGenericStrings.ViewModel_Seconds;
      dictionary.Add(ParameterNames.FadeDelayTimeName, fadeDelayTime);
      // This replaces the whole dictionary, so any earlier Parameter objects and their ranges are
      // discarded.
      this.Parameters = dictionary;
    }

    /// <summary>
    /// Each string here serves as both the dictionary key and the name given to its Parameter.
    /// </summary>
    private static class ParameterNames
    {
      public static string NormalLevelName
      {
        get
        {
          return "NormalLevel";
        }
      }

      public static string BackGroundLevelName
      {
        get
        {
          return "BackGroundLevel";
        }
      }

      public static string ProlongTimeName
      {
        get
        {
          return "ProlongTime";
        }
      }

      public static string FadeTimeName
      {
        get
        {
          return "FadeTime";
        }
      }

      public static string ActivationTimeName
      {
        get
        {
          return "ActivationTime";
        }
      }

      public static string FadeDelayTimeName
      {
        get
        {
          return "FadeDelayTime";
        }
      }
    }
  }
}
