/*
 * Parameterless money-change callback; subscribers read the new amount themselves.
 */
namespace ContactZoo.Controllers
{
    public delegate void MoneyChangeHandler();
}
