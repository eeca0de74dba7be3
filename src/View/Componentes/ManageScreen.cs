/*
 * Declares an empty class with no members.
 */
namespace MV_V1.View.Componentes
{
    class ManageScreen
    {
    }
}
