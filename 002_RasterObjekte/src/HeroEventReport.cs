/*
 * Holds what is needed to announce a hero event: the hero's GameId, the latest occurrence report
 * whose benefitedleader decides who gained the hero, and the localized joining line.
 * CharacterResourceBasedEventUI.Open reads all three. The UnitInfo constructor stores the hero's
 * Id, or the default GameId when it is given null.
 */
using UnityEngine;
using UnityEngine.Localization;

public class HeroEventReport
{
    private GameId heroInQuestion;
    private OccurredErasEventReport latestOccurrenceReport;
    private LocalizedString joiningLine;

    public HeroEventReport() { }
    public HeroEventReport(GameId heroInQuestion, OccurredErasEventReport latestOccurrenceReport, LocalizedString joiningLine) { this.heroInQuestion = heroInQuestion; this.latestOccurrenceReport = latestOccurrenceReport; this.joiningLine = joiningLine; }
    public HeroEventReport(UnitInfo heroInfo, OccurredErasEventReport latestOccurrenceReport, LocalizedString joiningLine) { this.heroInQuestion = heroInfo != null ? heroInfo.Id : default; this.latestOccurrenceReport = latestOccurrenceReport; this.joiningLine = joiningLine; }
    public GameId HeroInQuestion { get => heroInQuestion; set => heroInQuestion = value; }
    public OccurredErasEventReport LatestOccurrenceReport { get => latestOccurrenceReport; set => latestOccurrenceReport = value; }
    public LocalizedString JoiningLine { get => joiningLine; set => joiningLine = value; }
}
