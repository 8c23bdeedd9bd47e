/*
 * Corridor view model whose event subscriptions stay attached except while another model's state
 * is copied in.
 */
namespace FeatureCorridor
{
  public sealed class CorridorViewModel : CorridorViewModelData
  {
    public CorridorViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
      : base(featureId, readableName, featureVersion, featureIdExtension)
    {
      this.SubscribeEvents();
    }

    public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
    {
      // Handlers are detached while base.Copy runs and reattached afterwards, and then a single
      // change is raised.
      this.UnsubscribeEvents();
      base.Copy(model);
      this.SubscribeEvents();
      this.InvokeViewModelChanged(false);
    }
  }
}
