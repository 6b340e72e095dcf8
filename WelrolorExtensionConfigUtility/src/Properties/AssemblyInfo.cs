using System.Runtime.CompilerServices;

// The tests drive WelrolorInteraction (internal) against the control server stand-in.
[assembly: InternalsVisibleTo("Echo.Tests")]
