/*
 * Callback signatures that pass the affected ICharacter customer to each subscriber.
 */
namespace ContactZoo.Characters
{
    public delegate void OnCustomerEnterHandler(ICharacter customer);

    public delegate void OnEndAllServicesHandler(ICharacter customer);
}
