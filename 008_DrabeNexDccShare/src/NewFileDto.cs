/*
 * Record with a version, a remark and an auth type defaulting to 1.
 */
using System;

namespace DrabeNex.DccShare;

public record NewFileDto
{
    public int AuthType { get; set; } = 1;

    public string Version { get; set; }

    public string Remark { get; set; }
}
