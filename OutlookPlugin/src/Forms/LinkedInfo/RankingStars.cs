namespace OutlookPlugin.Forms.LinkedInfo
{
    /// <summary>
    /// Ranking in whole stars: a ranking of 0..100 in steps of 20, rounded up. The member names
    /// also name the star images written for the info panel.
    /// </summary>
    public enum RankingStars
    {
        ranking0,
        ranking1,
        ranking2,
        ranking3,
        ranking4,
        ranking5
    }

    /// <summary>
    /// The state of an opportunity as the pipeline storage reports it (GetOpportunityState).
    /// </summary>
    public enum TorleviaOpportunityState
    {
        OPEN = 0,
        LOST = 1,
        WON = 2
    }
}
