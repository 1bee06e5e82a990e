/*
 * Loads the two IModel service contracts through WCF's ContractDescription.GetContract, which
 * reflects over their operation and fault attributes, and pins their operation counts and which
 * operations declare each fault detail type.
 */
using System.Linq;
using System.ServiceModel.Description;
using Xunit;

// Both IModel contracts of the SolroFen assembly load as WCF contracts, with their faults.
public class ContractTests
{
    [Fact]
    public void BothModelContractsLoad()
    {
        ContractDescription xSolroFen = ContractDescription.GetContract(typeof(SolroFen.Web.Service.IModel));
        Assert.Equal(58, xSolroFen.Operations.Count);
        Assert.Contains(xSolroFen.Operations.Find("OpenSession").Faults, x => x.DetailType == typeof(SolroFen.Web.Service.NativeFault));

        ContractDescription xWeltaRo = ContractDescription.GetContract(typeof(WeltaRo.Web.Service.IModel));
        Assert.Equal(68, xWeltaRo.Operations.Count);
        // Of the 68 operations, 62 declare GetSessionFault, so six declare no fault of that type.
        Assert.Equal(62, xWeltaRo.Operations.Count(x => x.Faults.Any(f => f.DetailType == typeof(WeltaRo.Web.Service.GetSessionFault))));
    }
}
