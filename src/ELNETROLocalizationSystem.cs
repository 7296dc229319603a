// Named only by `using` lines (ChangeLocalizationText, PurchaseHubController); it holds no type.
namespace ELNETROLocalizationSystem
{
}
