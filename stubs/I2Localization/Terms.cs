// Stand-in for I2 Localization (Inter Illusion): the game's terms table (the language source asset of the scenes).
// The translations themselves are not in the scripts: English holds plain English text for each term.
namespace I2.Loc
{
    internal static class Terms
    {
        /// <summary>The languages the game offers: name and code.</summary>
        internal static readonly string[][] Languages = { new[] { "English", "en" } };

        /// <summary>One line per term: "Category/Term" then one translation per language, separated by ';'.</summary>
        internal const string Table = @"
Intro_Scene/LowQualityString;Low Quality
Intro_Scene/HighQualityString;High Quality
Intro_Scene/ExtremeQualityString;Extreme Quality
LevelStrings/Level6WarpGate;Warp Gate
LevelStrings/Level7GantryPower;Gantry Power
LevelStrings/Level7GantryRessources;Gantry Resources
LevelStrings/Level7GantryProduction;Gantry Production
";
    }
}
