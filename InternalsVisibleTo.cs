// Lets the test program reach the add-in's internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Calbedex.Tests")]
