// None, hardcore mode, the races unlocked by play (all after Human), then the unlockable cards.
// Each card unlock is named exactly like its CardType (UnlockManager maps them by name); every other
// card is unlocked from the start, so a new save deals a full game and all goal cards.
public enum UnlockType
{
    None,
    HardcoreMode,
    Formids,
    RakThun,
    Yon,
    Kuldas,
    Therlunai,
    Void,
    Sirius,
    StimTrialDepot,
    ShiftingVista,
    Carthagos,
    StarCantina,
    StripMine,
    NovaGate,
    Minos,
    HabitatFactory,
    OldWarOutpost,
    ArazoaArchives,
    InfestedColony
}
