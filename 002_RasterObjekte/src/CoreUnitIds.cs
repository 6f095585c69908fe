/// <summary>
/// Holds fixed GameId values for the core characters and units, so other code can refer to them by
/// field name instead of repeating id strings. Each field is readonly and is created once, when the
/// class is first used. The character ids all share the core.character prefix and the unit ids
/// share core.unit, matching the two groups marked by the section comments. Two shadow leader
/// entries sit side by side with distinct ids, one of them ending in custom.
/// </summary>
public static class CoreUnitIds
{
    //------------СОВЕТНИКИ------------
    //------------Юнит. Взрослый-----
    public static readonly GameId UniterYoungAdult = new GameId("core.character.uniter_ya");
    //------------Юнит. Подросток-----
    public static readonly GameId UniterTeen = new GameId("core.character.uniter_teen");
    //------------Практиковащий защитник-----
    public static readonly GameId ProtectorPractice = new GameId("core.character.protector_practice");
    //------------Исследующий-----
    public static readonly GameId Explorer = new GameId("core.character.explorer");
    //------------Завоевывающий-----
    public static readonly GameId Conqueror = new GameId("core.character.conqueror");
    //------------Тень-----
    public static readonly GameId ShadowLeaderCustom = new GameId("core.character.shadow_leader_custom");
    public static readonly GameId ShadowLeader = new GameId("core.character.shadow_leader");
    //------------Возлюбленный/ая-----
    public static readonly GameId Lover = new GameId("core.character.lover");
    //------------Хранитель секретов-----
    public static readonly GameId MinisterOfSecrets = new GameId("core.character.minister_of_secrets");
    //------------Влиятельный генерал-----
    public static readonly GameId AccompliceGeneral = new GameId("core.character.accomplice_general");
    //------------Изменник-----
    public static readonly GameId AccompliceDefector = new GameId("core.character.accomplice_defector");
    //------------Перекупщик-----
    public static readonly GameId Merchant = new GameId("core.character.merchant");
    //------------Дикий мальчик-----
    public static readonly GameId Wildboy = new GameId("core.character.wildboy");

    //------------ЮНИТЫ------------
    //------------Воин-----
    public static readonly GameId Warrior = new GameId("core.unit.warrior");
    //------------Улучшенный Воин-----
    public static readonly GameId EnhancedWarrior = new GameId("core.unit.enhancedwarrior");
    //------------Всадник-----
    public static readonly GameId Horseman = new GameId("core.unit.horseman");
    //------------Секретная полиция-----
    public static readonly GameId SecretPolice = new GameId("core.unit.secretpolice");
    //------------Волк-----
    public static readonly GameId Wolf = new GameId("core.unit.wolf");
    //------------Медведь-----
    public static readonly GameId Bear = new GameId("core.unit.bear");
}
