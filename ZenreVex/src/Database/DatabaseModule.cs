using System.Threading.Tasks;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Registers the services over the program's database and starts loading the players' data in the background.
    /// </summary>
    public class DatabaseModule
    {
        public void Initialize()
        {
            var psdCache = new PsdCache();
            Workflow.RegisterInstance(psdCache);
            Workflow.RegisterInstance<IPlayerStatisticsDataProvider>(psdCache);

            var baseStatsRepository = new PlayersBaseStatsRepository();
            Workflow.RegisterInstance(baseStatsRepository);
            Task.Run(() => baseStatsRepository.Load());

            var tournamentInfoRepository = new TournamentInfoRepository();
            Workflow.RegisterInstance(tournamentInfoRepository);
            tournamentInfoRepository.LoadAsync();

            var playersRepository = new PlayersRepository();
            Workflow.RegisterInstance(playersRepository);
            Task.Run(() => playersRepository.Load());

            Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider());
            Workflow.RegisterInstance<IRegHelper>(new RegHelper());
            var handsCache = new HandsCache();
            Workflow.RegisterInstance(handsCache);
            Workflow.RegisterInstance<IHandsProvider>(handsCache);
            Workflow.RegisterInstance<IDatabaseDialogService>(new DatabaseDialogServiceService());
            Workflow.RegisterInstance(new BadgesCache());
            Workflow.RegisterInstance(new HandsSaveService());
        }
    }
}
