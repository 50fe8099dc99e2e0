/*
 * Holds immutable person data and builds random instances by picking each text field from a static
 * array of names, cities or occupations.
 */
using Model;
using Model.Controller;
using ViewModels.Settings;

namespace ViewModels.DialogsAndWindows {
    public class Person {
        private static readonly string[] _firstNames;
        private static readonly string[] _lastNames;
        private static readonly string[] _cities;
        private static readonly string[] _ocupations;

        public string LastName { get; init; }
        public string City { get; init; }
        public int Age { get; init; }
        public string Occupation { get; init; }
        public string FirstName { get; init; }

        /// <summary>
        /// Random.Shared.Next(n) returns 0 through n-1, so each pick is a valid index, and Next(66)
        /// gives ages 0 to 65.
        /// </summary>
        public static Person CreateRandom() => new Person {
            FirstName = _firstNames[Random.Shared.Next(_firstNames.Length)],
            LastName = _lastNames[Random.Shared.Next(_lastNames.Length)],
            Age = Random.Shared.Next(66),
            City = _cities[Random.Shared.Next(_cities.Length)],
            Occupation = _ocupations[Random.Shared.Next(_ocupations.Length)]
        };
    }
}
