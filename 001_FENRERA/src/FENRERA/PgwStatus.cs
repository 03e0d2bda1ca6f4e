// The gateway status enum of the FENRERA service reference (namespace FENRERASolmedex), which the first commit
// lacks: the pages cast the returned status byte to it, 0 being success.
namespace FENRERASolmedex
{
    public enum PgwStatus
    {
        pgwSuccessful = 0,
    }
}
