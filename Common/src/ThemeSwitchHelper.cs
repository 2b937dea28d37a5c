/*
 * Swaps WPF resource dictionaries at runtime to change the application's theme. The theme
 * container is the first merged dictionary of the application resources. SwitchTheme adds new
 * dictionaries by source path and removes existing ones whose source matches a predicate. The
 * primary, accent and light/dark helpers each build one path and a matching predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.Practices.Prism;

namespace Common 
{
    public class ThemeSwitchHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceDictionary GetThemeDictionary()
        {
            // Requires the application resources to have at least one merged dictionary; index 0
            // is taken as the theme container.
            return Application.Current.Resources.MergedDictionaries[0];
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SwitchTheme(List<string> dicsToAdd, Func<string, bool> dicToRemoveFunc)
        {
            var themeDic = GetThemeDictionary();
            // The removal list is captured before anything is added, so new dictionaries are never
            // removed even when their path matches the predicate. A merged dictionary with no
            // Source would throw here.
            var dictionariesToRemove = themeDic.MergedDictionaries.Where(x => dicToRemoveFunc(x.Source.OriginalString))
                                               .ToList();
            
            // New dictionaries are merged before old ones are removed, so at no step are both the
            // old and the new resources missing.
            themeDic.MergedDictionaries.AddRange(dicsToAdd.Select(x => new ResourceDictionary()
                                                                       {
                                                                           Source =
                                                                               new Uri(x,
                                                                                   UriKind.RelativeOrAbsolute)
                                                                       }));
            
            foreach (var dictionary in dictionariesToRemove)
            {
                themeDic.MergedDictionaries.Remove(dictionary);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SwitchPrimary(string primaryColor)
        {
            // For example, "Blue" adds Resources\Themes\Accents\BluePrimaryTheme.xaml and removes
            // every merged dictionary whose source contains "PrimaryTheme". The match is
            // case-sensitive.
            SwitchTheme(new List<string>() {$"Resources\\Themes\\Accents\\{primaryColor}PrimaryTheme.xaml"},
                        x => x.Contains("PrimaryTheme"));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SwitchAccent(string accentColor)
        {
            SwitchTheme(new List<string>() {$"Resources\\Themes\\Accents\\{accentColor}AccentTheme.xaml"},
                        x => x.Contains("AccentTheme"));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SwitchWorkflowTheme(bool isLight)
        {
            var source = isLight ? "Light" : "Dark";
            var toRemove = isLight ? "Dark" : "Light"; 
            
            // For isLight true, the Light theme pack URI is added and any source containing both
            // "Theme" and "Dark" is removed; false does the reverse.
            SwitchTheme(new List<string>() {$"pack://application:,,,/MaterialDalronexDesign;component/Resources/Themes/{source}Theme.xaml"},
                        x => x.Contains("Theme") && x.Contains(toRemove));
        }
    }
}
