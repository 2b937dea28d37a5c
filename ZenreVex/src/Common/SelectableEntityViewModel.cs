/*
 * Wraps an entity with a selection flag for binding. When IsSelected really changes, the optional
 * observer is notified first and PropertyChanged is raised after it; assigning the current value
 * does nothing.
 */
using Common;

namespace ZenreVex.Common
{
  public class SelectableEntityViewModel<T> : ObservableObject
  {
    private readonly ISelectableEntityViewModelObserver<T> observer;

    public T Entity { get; set; }

    public bool IsSelected
    {
      get
      {
        return isSelected;
      }
      set
      {
        if(isSelected == value)
          return;
        isSelected = value;
        if(observer != null)
          observer.OnSelectedChanged(this);
        RaisePropertyChanged("IsSelected");
      }
    }

    private bool isSelected;

    public SelectableEntityViewModel(T entity, bool isSelected, ISelectableEntityViewModelObserver<T> observer)
    {
      // IsSelected is set before the observer field is assigned, so the initial selection never
      // reaches the observer.
      IsSelected = isSelected;
      Entity = entity;
      this.observer = observer;
    }
  }
}
