/*
 * AutoMapper value converter that turns a nullable scope id into its description by passing the
 * id, null included, to GetScopeDescription on the injected ApplicationDbContext.
 */
using AutoMapper;
using JALREVIO.Server.Data;

namespace JALREVIO.Server.Helpers;

public class ScopeDescriptionConverter : IValueConverter<int?, string>
{
    private readonly ApplicationDbContext _ctx;

    public ScopeDescriptionConverter(ApplicationDbContext ctx)
        : base()
    {
        _ctx = ctx;
    }

    #region IValueConverter<int?,string> Members

    public string Convert(int? sourceMember, ResolutionContext context)
    {
        return _ctx.GetScopeDescription(sourceMember);
    }

    #endregion IValueConverter<int?,string> Members
}
