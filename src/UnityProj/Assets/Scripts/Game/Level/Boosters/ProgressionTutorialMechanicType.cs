/*
 * Integer constants for tutorial and booster mechanics, kept in the RanchoBlastAnalytics
 * namespace.
 */
namespace RanchoBlastAnalytics
{
    public static class ProgressionTutorialMechanicType
    {
        public const int tutorialC4Puzzle = 12;
        public const int tutorialOneUnderOfAnother = 13;
        public const int boosterLasso = 14;
        public const int tutorialHaysack = 15;
        public const int tutorialTransporter = 21;
    }
}
