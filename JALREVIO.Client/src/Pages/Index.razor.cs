using System;

using JALREVIO.Client.Repository;
using JALREVIO.Shared.Others;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;

using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages;

[Authorize]
public partial class Index
{
}
