/*
 * Pairs an IAPCode result with a list of integer versions.
 */
using System.Collections.Generic;

public struct IAPStatus
{
    public IAPCode status;
    public List<int> versions;
}
