// The gateway status enum of the FENRERA service reference (namespace FENRERASolmedex): the pages cast the
// returned status byte to it, 0 being success.
namespace FENRERASolmedex
{
    public enum PgwStatus
    {
        pgwSuccessful = 0,
    }
}
