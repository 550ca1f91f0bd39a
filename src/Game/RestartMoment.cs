/*
 * Restart moments; BeforeVictoryOrDefeat is 0 and so the default.
 */
namespace RenriLia.Game
{
    public enum RestartMoment
    {
        BeforeVictoryOrDefeat,
        AfterVictory,
        AfterDefeat
    }
}
