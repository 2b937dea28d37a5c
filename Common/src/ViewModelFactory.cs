/*
 * Acts as a static registry that maps a model type to a delegate creating its view model. There is
 * a separate registry for constructors taking zero, one or two extra parameters. RegisterViewModel
 * must be called for a type and arity before the matching GetViewModel. The registries are static,
 * so registrations are shared across the whole application.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Common
{
    public class ViewModelFactory
    {
        /// <summary>
        /// Holds delegates that take only the model; _viewModels1 and _viewModels2 hold those
        /// taking one and two extra parameters.
        /// </summary>
        private static Dictionary<Type, object> _viewModels;
        private static Dictionary<Type, object> _viewModels1;
        private static Dictionary<Type, object> _viewModels2;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ViewModelFactory()
        {
            _viewModels  = new Dictionary<Type, object>();
            _viewModels1 = new Dictionary<Type, object>();
            _viewModels2 = new Dictionary<Type, object>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterViewModel<T>(Func<T, ViewModelBase<T>> viewModelContructor)
        {
            _viewModels.AddOrSet(typeof(T), viewModelContructor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterViewModel<T, TParam1>(Func<T, TParam1, ViewModelBase<T>> viewModelContructor)
        {
            // The key is only typeof(T), so each model type has at most one one-parameter
            // constructor, whatever TParam1 is.
            _viewModels1.AddOrSet(typeof(T), viewModelContructor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterViewModel<T, TParam1, TParam2>(Func<T, TParam1, TParam2, ViewModelBase<T>> viewModelContructor)
        {
            _viewModels2.AddOrSet(typeof(T), viewModelContructor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ViewModelBase<T> GetViewModel<T>(T model)
            => _viewModels.GetValue(typeof(T)).Cast<Func<T, ViewModelBase<T>>>()(model);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ViewModelBase<T> GetViewModel<T, TParam1>(T model, TParam1 param1)
            => _viewModels1.GetValue(typeof(T)).Cast<Func<T, TParam1, ViewModelBase<T>>>()(model, param1);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ViewModelBase<T> GetViewModel<T, TParam1, TParam2>(T model, TParam1 param1, TParam2 param2)
            => _viewModels2.GetValue(typeof(T)).Cast<Func<T, TParam1, TParam2, ViewModelBase<T>>>()(model, param1, param2);
    }
}
