/*
 * Shows a guild role label in a color chosen by the role, and hides itself for roles that need no
 * badge.
 */
namespace Saga
{
    using UnityEngine;

    public class GuildRole : MonoBehaviour
    {
        [SerializeField]
        private StyledText text;

        public void Initialize(GuildConst.ROLE _role)
        {
            StyledText.COLORS none = StyledText.COLORS.NONE;
            // Activating first lets a reused badge that was hidden for a member appear again when
            // it gets another role.
            base.gameObject.SetActive(true);
            switch (_role)
            {
                case GuildConst.ROLE.NONE:
                case GuildConst.ROLE.MEMBER:
                    base.gameObject.SetActive(false);
                    break;

                case GuildConst.ROLE.MASTER:
                    none = StyledText.COLORS.GUILD_RED;
                    break;

                case GuildConst.ROLE.SUB_MASTER:
                    none = StyledText.COLORS.GUILD_BLUE;
                    break;

                // Any role other than the four named above is shown in yellow.
                default:
                    none = StyledText.COLORS.GUILD_YELLOW;
                    break;
            }
            // Text and color are still set when NONE or MEMBER hid the object; the color stays
            // NONE then.
            this.text.text = Guild.GetRoleName(_role);
            this.text.SetColor(none);
        }
    }
}
