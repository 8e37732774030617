using System.Numerics;
using System.Threading.Tasks;
using Nethereum.Web3;
using RaldaVio.Launcher.Properties;

namespace RaldaVio.Launcher.Models.Nethereum
{
    /// <summary>
    /// Reads the cube token (an ERC-20 contract) from the Ethereum node of the launcher settings
    /// EthereumNodeUrl and CubeTokenContract.
    /// </summary>
    public class NethereumContract
    {
        /// <summary>
        /// The wallet's balanceOf, in the token's smallest unit, as digits.
        /// </summary>
        public async Task<string> GetCubeCount(string wallet)
        {
            var web3 = new Web3(Settings.Default.EthereumNodeUrl);
            BigInteger balance = await web3.Eth.ERC20.GetContractService(Settings.Default.CubeTokenContract).BalanceOfQueryAsync(wallet);
            return balance.ToString();
        }
    }
}
