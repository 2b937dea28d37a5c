/*
 * Edits a StatisticalExpression as text in which filter ids appear as filter names. SetModel swaps
 * each id in the stored text for its filter's name, GetModel parses the names back into ids
 * through ParseNames, and Verify test-evaluates the current text, setting IsVerified and Error.
 * Any change to Value clears IsVerified, so the text must be verified again after each edit.
 */
namespace ZenreVex.Common
{
    using System;
    using System.Windows.Input;

    using global::Common;
    using ZenreVex.Model;
    using Properties;

    public class StatisticalExpressionViewModel : ViewModelBase<StatisticalExpression>
    {
        /// <summary>
        /// When set, Verify rejects expressions whose test result is not a bool.
        /// </summary>
        public bool ShouldBeBoolean;

        /// <summary>
        /// When set, Verify rejects results whose ToString does not parse as a double, so an
        /// integer result such as 3 still passes.
        /// </summary>
        public bool ShouldBeDouble;

        public StatisticalExpressionViewModel(StatisticalExpression model, bool setModel = true, object parent = null): base(model, setModel, parent)
        {
        }

        public override void SetModel(StatisticalExpression model)
        {
            Value = model.Value;
            foreach (var filterId in model.FiltersIds)
            {
                // Plain substring replacement of the id's text; an id that GetFilter cannot
                // resolve stays as it is. Each replacement that changes the text goes through the
                // Value setter and resets IsVerified.
                Value = Value.Replace(filterId.ToString(), filterId.GetFilter()?.Name ?? filterId.ToString());
            }
        }

        public override StatisticalExpression GetModel(StatisticalExpression model)
        {
            StatisticalExpression statisticalExpression = StatisticalExpression.ParseNames(Value);

            model.Value = statisticalExpression.Value;

            model.FiltersIds = statisticalExpression.FiltersIds;
            return model;
        }

        public string Value
        {
            get { return _value; }
            set
            {
                // Assigning the same text raises no notification and keeps the current
                // verification state.
                bool valueChanged = _value != value;
                _value = value;
                if (valueChanged)
                {
                    IsVerified = false;

                    RaisePropertyChanged();
                }
                
            }
        }

        private string _value;

        public bool IsVerified
        {
            get { return _isVerified; }
            set
            {
                _isVerified = value;
                // Setting true clears any earlier Error; setting false leaves Error untouched.
                if (value)
                {
                    Error = null;
                }

                RaisePropertyChanged();
            }
        }

        private bool _isVerified;

        public string Error
        {
            get { return _error; }
            set
            {
                _error = value;
                RaisePropertyChanged();
            }
        }

        private string _error;

        public ICommand VerifyCommand
        {
            get
            {
                // Each read creates a new RelayCommand.
                return new RelayCommand(Verify);
            }
        }

        public ICommand OpenHelpCommand
        {
            get
            {
                return new RelayCommand(() => OpenHelp());
            }
        }
        
        private void Verify()
        {
            StatisticalExpression expression;
            // Empty or whitespace text counts as verified without evaluation.
            if (!string.IsNullOrWhiteSpace(Value))
            {
                expression = StatisticalExpression.ParseNames(Value);
                try
                {
                    // Any exception from the test evaluation or the type checks below becomes the
                    // Error text, with IsVerified false. A null result, for instance, fails the
                    // bool check or throws on ToString in the numeric check.
                    var testResult = ExpressionHelper.TestEvaluate(expression);
                    if (ShouldBeBoolean && !(testResult is bool))
                    {
                        Error = Config.ExpressionResultShouldBeBool;
                        IsVerified = false;
                        return;
                    }

                    double val;
                    if (ShouldBeDouble && !double.TryParse(testResult.ToString(), out val))
                    {
                        Error = Config.ExpressionResultShouldBeNumeric;
                        IsVerified = false;
                        return;
                    }

                    IsVerified = true;
                    return;
                }
                catch (Exception e)
                {
                    Error = e.Message;
                    IsVerified = false;
                    return;
                }
            }

            else
            {
                IsVerified = true;
            }

        }
        
        private static void OpenHelp()
        {
            System.Diagnostics.Process.Start("explorer.exe", ZenreVex.Config.ConfigLanguage.I.Language == Languages.English ? "http://help.example/Help/Index/ExpressionSyntax" : "http://help.example/Help/Index/ExpressionSyntax");
        }
        

    }
}
