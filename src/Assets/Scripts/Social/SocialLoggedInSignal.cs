/*
 * Empty signal that SocialManager fires after a successful authentication.
 */
namespace Assets.Scripts.Social
{
    public class SocialLoggedInSignal
    {
    }
}
