/*
 * Extra station spot set up from its parent IStationPoint, level config, StandardLevelController
 * and isForce flag, and given a helper.
 */
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Controllers;

namespace ContactZoo.Level
{
    public interface IAdditionalPoint
    {
        void InitByParent(IStationPoint parent, ILevelConfig config, StandardLevelController levelController, bool isForce);
        void SetHelper(IHelper helper);
    }
}
