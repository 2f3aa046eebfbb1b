/*
 * The base of the transition component: a plain component. Nothing calls any member of a
 * transition engine on it, so it holds none.
 */
using System.ComponentModel;

namespace Guna.UI2.AnimatorNS
{
    public class Animator : Component
    {
    }
}
