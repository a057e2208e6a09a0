/*
 * Plain data for one difficulty, with its open and cleared flags.
 */
namespace Saga
{

    public class ScenarioDifficultyInfo
    {
        public int difficulty;
        public bool isOpen;
        public bool isCleard;
    }
}
