/*
 * Collects the defects belonging to a measure and to the measures it derives from, following
 * CreatingEffectivenessId links upward. A missing measure yields an empty list, a measure with no
 * link yields only its own defects, and otherwise a recursive SQL query returns the chain's ids,
 * whose defects are loaded together with their checkpoints.
 */
using JALREVIO.Server.Data;
using JALREVIO.Shared.Entities;
using Microsoft.EntityFrameworkCore;

namespace JALREVIO.Server.Services;

public class MeasuresService : IMeasuresService
{
    readonly ApplicationDbContext _ctx;

    public MeasuresService(ApplicationDbContext ctx)
    {
        _ctx = ctx;
    }

    /// <summary>
    /// Example: measure 5 has CreatingEffectivenessId 12, and measure 3 has EffectivenessId 12 and
    /// no CreatingEffectivenessId. The chain is then {5, 3}, so defects of both measures are
    /// returned.
    /// </summary>
    public async Task<List<Defect>> GetDefectsForMeasureHierarchicallyAsync(int measureId)
    {
        var measure = await _ctx.Measures
            .AsNoTracking()
            .FirstOrDefaultAsync(m => m.Id == measureId);

        // An unknown id is not an error; callers get an empty list.
        if (measure == null)
            return new List<Defect>();

        // Keine creatingEffectiveness → nur eigene Defects
        if (measure.CreatingEffectivenessId == null)
        {
            // This shortcut loads defects without Checkpoint, unlike the hierarchical branch
            // below.
            return await _ctx.Defects
                .Where(d => d.MeasureId == measureId)
                .ToListAsync();
        }

        // Alle Measures der Hierarchie rekursiv in einem Query ermitteln
        var measureIds = await _ctx.Database.SqlQueryRaw<int>(
            @"WITH MeasureChain AS (
                SELECT m.Id, m.CreatingEffectivenessId
                FROM Measures m
                WHERE m.Id = {0}
                UNION ALL
                SELECT parent.Id, parent.CreatingEffectivenessId
                FROM Measures parent
                INNER JOIN MeasureChain mc ON parent.EffectivenessId = mc.CreatingEffectivenessId
            )
            SELECT mc.Id AS [Value] FROM MeasureChain mc",
            measureId
        ).ToListAsync();

        // The id list from the CTE is translated into an IN filter. The CTE's column is aliased
        // Value because EF Core maps scalar SqlQueryRaw results from a column of that name, and
        // the result always contains the starting measure itself.
        return await _ctx.Defects
            .Include(d => d.Checkpoint)
            .Where(d => d.MeasureId != null && measureIds.Contains(d.MeasureId.Value))
            .ToListAsync();
    }
}
