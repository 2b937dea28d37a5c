/*
 * View model for the three logging switches of ConfigLogging. SetModel copies the model's flags
 * into the properties, and GetModel writes them back into the model it is given. Every property
 * setter raises a change notification, so bound views follow both loading and edits.
 */
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;
using Common;

namespace ZenreVex.Config
{
    public class ConfigLogginViewModel : ConfigViewModelBase<ConfigLogging>
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigLogginViewModel(ConfigLogging model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(ConfigLogging model)
        {
            // Assigning through the properties rather than the fields raises PropertyChanged for
            // each flag, so a bound view refreshes after a load.
            EnableHudLogging = model.EnableHudLogging;
            EnableAutoImportLogging = model.EnableAutoImportLogging;
            EnableDatabaseLogging = model.EnableDatabaseLogging;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ConfigLogging GetModel(ConfigLogging model)
        {
            // Writes into the instance passed in and returns that same object instead of creating
            // a new one, so any other state on the model is kept.
            model.EnableHudLogging = EnableHudLogging;
            model.EnableAutoImportLogging = EnableAutoImportLogging;
            model.EnableDatabaseLogging = EnableDatabaseLogging;

            return model;
        }

        #region Fields

        /// <summary>
        /// Backing fields that only the property setters change, so no change goes unnotified.
        /// </summary>
        private bool enableHudLogging;
        private bool enableAutoImportLogging;
        private bool enableDatabaseLogging;

        #endregion

        #region Properties
         
        public bool EnableHudLogging
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return enableHudLogging; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                enableHudLogging = value;
                // The name is a string literal, so renaming the property also requires editing
                // this text; otherwise bindings stop updating.
                RaisePropertyChanged("EnableHudLogging");
            }
        }

        public bool EnableAutoImportLogging
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return enableAutoImportLogging; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                enableAutoImportLogging = value;
                RaisePropertyChanged("EnableAutoImportLogging");
            }
        }

        public bool EnableDatabaseLogging
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return enableDatabaseLogging; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                enableDatabaseLogging = value;
                RaisePropertyChanged("EnableDatabaseLogging");
            }
        }

        #endregion
	}
}
