using System;
using DeviceLayerInterface;
using FeatureCorridor;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using static Utility.FeatureSet;

/// <summary>
/// Sets the fade delay flag on a corridor view model from its feature version.
/// </summary>
internal static class CorridorModelHelper
{
    /// <summary>
    /// Validate the given model using the given properties.
    /// </summary>
    /// <param name="properties">Object with device properties.</param>
    /// <param name="model">The view model to validate.</param>
    /// <exception cref="ArgumentException">If the given model is null.</exception>
    /// <exception cref="InvalidCastException">If the given model is not a CorridorViewModel.</exception>
    internal static void ValidateAndApplyFadeDelay(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model is null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        if (!(model is CorridorViewModel corridorModel))
        {
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // Only the version decides the flag, so HasFadeDelayTime is recomputed on every call
        // whatever its previous value.
        ValidateModelData(corridorModel);
    }

    private static void ValidateModelData(CorridorViewModelData model)
    {
        // Versions from VersionFadeInDelayTimeSeparate onward store the fade delay as its own
        // item.
        model.HasFadeDelayTime = model.FeatureVersion >= CorridorMode.VersionFadeInDelayTimeSeparate;
    }
}
