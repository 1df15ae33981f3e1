/*
 * A tapped language code becomes mCode, so exactly one of the nine check properties reads true.
 * The code is then applied through CommonMethods.ApplyLanguage and the dashboard shown.
 * NavigateToHome shows the dashboard without changing the language.
 */
using BririRo.Helpers;

namespace BririRo.ViewModels;

/// <summary>The first run's language choice: a tap marks that language alone, applies it and
/// makes the dashboard the window's root.</summary>
public class LanguagePageViewModel : BaseViewModel
{
    private string mCode;

    public bool IsLoader => false;
    /// <summary>
    /// Empty setters ignore writes from two-way bindings; the checks change only through mCode in
    /// LanguageSelectCommand. Before any tap mCode is null and none reads true.
    /// </summary>
    public bool IsEnglishChecked { get => mCode == "en"; set { } }
    public bool IsFrenchChecked { get => mCode == "fr"; set { } }
    public bool IsGermanChecked { get => mCode == "de"; set { } }
    public bool IsDutuchChecked { get => mCode == "nl"; set { } }
    public bool IsSpanishChecked { get => mCode == "es"; set { } }
    public bool IsItalianChecked { get => mCode == "it"; set { } }
    public bool IsJapaneseChecked { get => mCode == "ja"; set { } }
    public bool IsPortugueseChecked { get => mCode == "pt"; set { } }
    public bool IsRussianChecked { get => mCode == "ru"; set { } }

    public Command LanguageSelectCommand => new Command<string>(code =>
    {
        mCode = code;
        // All nine are raised, since the previous and the new choice may be any of them. A code
        // outside the nine leaves every check false.
        foreach (var name in new[] { nameof(IsEnglishChecked), nameof(IsFrenchChecked), nameof(IsGermanChecked), nameof(IsDutuchChecked), nameof(IsSpanishChecked),
            nameof(IsItalianChecked), nameof(IsJapaneseChecked), nameof(IsPortugueseChecked), nameof(IsRussianChecked) })
            OnPropertyChanged(name);
        // The code comes straight from the command parameter and is not checked against the nine
        // before being applied.
        CommonMethods.ApplyLanguage(code);
        App.NavigationService.ShowDashboard();
    });

    public Command NavigateToHome => new Command(() => App.NavigationService.ShowDashboard());
}
