using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FeatureCorridor
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [DebuggerNonUserCode]
  internal class Strings
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal Strings()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceSource
    {
      get
      {
        if (ReferenceEquals(Strings.resourceMan, null))
          Strings.resourceMan = new ResourceManager("FeatureCorridor.Strings", typeof (Strings).Assembly);
        return Strings.resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo ResourceCulture
    {
      get
      {
        return Strings.resourceCulture;
      }
      set
      {
        Strings.resourceCulture = value;
      }
    }

    internal static string ActivationTimeLabel
    {
      get
      {
        return Strings.ResourceSource.GetString("ViewModel_Corridor_ActivationTime", Strings.resourceCulture);
      }
    }

    internal static string BackGroundLevelLabel
    {
      get
      {
        return Strings.ResourceSource.GetString("ViewModel_Corridor_BackGroundLevel", Strings.resourceCulture);
      }
    }

    internal static string FadeDelayTimeLabel
    {
      get
      {
        return Strings.ResourceSource.GetString("ViewModel_Corridor_FadeDelayTime", Strings.resourceCulture);
      }
    }

    internal static string FadeTimeLabel
    {
      get
      {
        return Strings.ResourceSource.GetString("ViewModel_Corridor_FadeTime", Strings.resourceCulture);
      }
    }

    internal static string NormalLevelLabel
    {
      get
      {
        return Strings.ResourceSource.GetString("ViewModel_Corridor_NormalLevel", Strings.resourceCulture);
      }
    }

    internal static string ProlongTimeLabel
    {
      get
      {
        return Strings.ResourceSource.GetString("ViewModel_Corridor_ProlongTime", Strings.resourceCulture);
      }
    }
  }
}
