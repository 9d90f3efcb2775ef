/*
 * Holds fixed label and value pairs for the dashboard page: checklist counts split into open and
 * closed, and defect counts split into open, in progress and closed.
 */
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Others;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;

using Radzen;
using Radzen.Blazor;

#pragma warning disable CS8618

namespace JALREVIO.Client.Pages;

[Authorize]
public partial class Dashboard
{
    /// <summary>
    /// Pairs a display label with its numeric count.
    /// </summary>
    private class DataItem
    {
        public string Text { get; set; }
        public double Value { get; set; }
    }

    /// <summary>
    /// The counts are literal constants and are not loaded from any repository.
    /// </summary>
    DataItem[] checklists = new DataItem[]
    {
        new DataItem { Text = "Offen", Value = 7 },
        new DataItem { Text = "Abgeschlossen", Value = 3 },
    };

    DataItem[] defects = new DataItem[]
    {
        new DataItem { Text = "Offen", Value = 12 },
        new DataItem { Text = "in Bearbeitung", Value = 15 },
        new DataItem { Text = "Abgeschlossen", Value = 3 },
    };
}
