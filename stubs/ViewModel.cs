// Stand-in for the host framework's FeatureGenerics.ViewModel: the settings a feature shows
// (Parameter) and the base of a feature's view model, with copy, compare and change events.
using System;
using System.Collections.Generic;

namespace FeatureGenerics.ViewModel
{
    public abstract class Parameter
    {
        protected Parameter(string name, string label)
        {
            Name = name;
            Label = label;
        }

        public string Name { get; }

        public string Label { get; }

        public string Unit { get; set; }

        /// <summary>
        /// The value without its type, for copying and comparing parameters of any type.
        /// </summary>
        public abstract object ValueObject { get; set; }

        public event EventHandler ValueChanged;

        protected void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Parameter<T> : Parameter
    {
        private T value;

        public Parameter(string name, string label)
            : base(name, label)
        {
        }

        public T Min { get; set; }

        public T Max { get; set; }

        public T Value
        {
            get
            {
                return value;
            }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                    return;
                this.value = value;
                OnValueChanged();
            }
        }

        public override object ValueObject
        {
            get
            {
                return Value;
            }
            set
            {
                Value = (T)value;
            }
        }
    }

    public abstract class FeatureViewModel
    {
        protected bool _enabled;

        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        public string FeatureId { get; }

        public string ReadableName { get; }

        public int FeatureVersion { get; }

        public int? FeatureIdExtension { get; }

        public Dictionary<string, Parameter> Parameters { get; set; }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        /// <summary>
        /// Raised when the model changes; true when a parameter's value changed.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        public abstract object Clone();

        public abstract void InitializeParameterDictionary();

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        /// <summary>
        /// Takes Enabled and each parameter's value, by key, from the given model.
        /// </summary>
        public virtual void Copy(FeatureViewModel model)
        {
            _enabled = model.Enabled;
            foreach (KeyValuePair<string, Parameter> parameter in model.Parameters)
            {
                Parameters[parameter.Key].ValueObject = parameter.Value.ValueObject;
            }
        }

        protected bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            if (compareEnable && Enabled != other.Enabled)
                return false;
            if (!compareConfiguration)
                return true;
            foreach (KeyValuePair<string, Parameter> parameter in Parameters)
            {
                Parameter otherParameter;
                if (!other.Parameters.TryGetValue(parameter.Key, out otherParameter) || !Equals(parameter.Value.ValueObject, otherParameter.ValueObject))
                    return false;
            }
            return true;
        }

        protected void SubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.ValueChanged += OnParameterChanged;
            }
        }

        protected void UnsubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.ValueChanged -= OnParameterChanged;
            }
        }

        protected void InvokeViewModelChanged(bool parameterChanged)
        {
            ViewModelChanged?.Invoke(this, parameterChanged);
        }

        private void OnParameterChanged(object sender, EventArgs e)
        {
            InvokeViewModelChanged(true);
        }
    }
}
