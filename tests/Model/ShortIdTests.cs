using Xunit;
using ZenreVex.Model;

namespace Tests.Model
{
    [Collection("PostgreSQL")]
    public class ShortIdTests
    {
        [Fact]
        public void NewShortIdTakesTheLowestFreeAndIsStored()
        {
            using (new Tests.Database.TestDatabase())
            {
                var repository = new FilterIdRepository().Load();
                repository.Save(500, 2);
                repository = new FilterIdRepository().Load();

                Assert.Equal((1, 3, 1), (repository.GetShortId(700), repository.GetShortId(800), repository.GetShortId(700)));
                Assert.Equal(800, new FilterIdRepository().Load().GetLongId(3));
            }
        }
    }
}
