using System;
using System.Reflection;
using System.Windows.Input;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Properties;
using KellermanSoftware.CompareNetObjects;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Config
{
    /// <summary>
    /// Класс ViewModel для настроек
    /// T - класс настроек
    /// </summary>
    public abstract class ConfigViewModelBase<T> : ViewModelBase<T> where T : SingleFileObject<T>, ICloneable<T>, new()
    {
        // модель до открытия окна с настройками
        protected T InitialModel;
        /// <summary>
        /// конструктор класса
        /// </summary>
        /// <param name="model">объект модели</param>
        /// <param name="setModel"></param>
        /// <param name="parent">родительская вм</param>
        protected ConfigViewModelBase(T model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
            // A clone is kept so later edits to the model are compared against a separate snapshot
            // rather than against the same object.
            InitialModel = model.Clone();
            // When the shared settings object is replaced elsewhere, the snapshot follows it, so a
            // save made by another screen is not reported as a change here.
            Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Subscribe(UpdateInitialModel);
        }

        /// <summary>
        /// Сохранение настроек при изменении
        /// </summary>
        /// <returns>были ли сохранены настроки</returns>
        public virtual bool SaveIfChanged()
        {
            var model = GetModel();

            // Any difference found by the deep comparison triggers a full save; an unchanged model
            // is never written.
            if (!CompareHelper.Compare(InitialModel, model).AreEqual)
            {
                model.Save();
                return true;
            }

            // Nothing changed since the window opened or since the last singleton update.
            return false;
        }

        public ComparisonResult CompareIfChanged()
        {
            var model = GetModel();
            return CompareHelper.Compare(InitialModel, model);
        }

        /// <summary>
        /// команда сброса настроек
        /// </summary>
        public ICommand ResetToDefaultCommand
        {
            get { return new RelayCommand(ResetToDefaultExecute); }
        }

        public void ResetToDefaultExecute()
        {
            // Only an explicit Yes resets; No and Cancel both leave the settings untouched.
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.Common.AreYouSure, false) == System.Windows.MessageBoxResult.Yes)
            {
                ResetToDefault();
            }
        }

        /// <summary>
        /// сброс значений по умолчанию
        /// </summary>
        /// <remarks>Новый объект в модель устанавливается, только если T не реализует IHasDefault</remarks>
        public void ResetToDefault()
        {
            // The type is checked on the snapshot, not on the current model, so the choice depends
            // only on T.
            if (!(InitialModel is IHasDefault<T>))
            {
                // Without IHasDefault the defaults are whatever the parameterless constructor and
                // field initializers give.
                SetModel(new T());
            }
            else
            {
                SetModel(((IHasDefault<T>)InitialModel).Default());
            }
        }

        /// <summary>
        /// Обновление начальной модели при обновлении
        /// </summary>
        void UpdateInitialModel(T model)
        {
            InitialModel = model.Clone();
        }
    }
}
