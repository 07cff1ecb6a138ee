/*
 * Downloads the first command-line argument's URL and prints the body text.
 */
#:project ../src/ObdaRo.csproj
using ObdaRo;

Console.WriteLine(await Http.GetAsync<string>(args[0]));
