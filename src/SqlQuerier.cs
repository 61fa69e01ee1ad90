/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace BumPlate
{
    class SqlQuerier
    {
        public SqlQuerier()
        {

        }

    }
}
