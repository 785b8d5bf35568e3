/*
 * Generates placeholder Latin text. Both methods start from the fixed phrase "Lorem ipsum dolor
 * sit amet, consectetur adipiscing elit" and then append words drawn at random from the shared
 * words array. Those entries carry their own commas, periods and capitals, so punctuation and
 * capitals inside the output depend on which entries are drawn. GetWords returns a single
 * sentence, and GetSentences returns several paragraphs. Neither method keeps state between calls,
 * because each call creates its own Random.
 */
using System;
using System.Linq;
using System.Text;

/// <summary>
/// The words array repeats some entries, such as "Sed" and "per", so those words turn up more often
/// in the random draws.
/// </summary>
public static class Ipsum
{
    // Classic 'lorem ipsum' words
    private static string[] words = { "lorem", "ipsum", "dolor", "sit", "amet,", "consectetur",
        "adipiscing", "elit.", "Integer", "nec", "odio.", "Praesent", "libero.", "Sed", "cursus", "ante",
         "dapibus", "diam.", "Sed", "nisi.", "Nulla", "quis", "sem", "at", "nibh", "elementum", "imperdiet.",
         "Duis", "sagittis", "ipsum.", "Praesent", "mauris.", "Fusce", "nec", "tellus",
         "sed", "augue", "semper", "porta.", "Mauris", "massa.", "Vestibulum", "lacinia",
         "arcu", "eget", "nulla.", "Class", "aptent", "taciti", "sociosqu", "ad",
         "litora", "torquent", "per", "conubia", "nostra,", "per", "inceptos",
         "himenaeos.", "Curabitur", "sodales", "ligula", "in", "libero.", "Sed", "dignissim",
         "lacinia", "nunc.", "Curabitur", "tortor.", "Pellentesque", "nibh.", "Aenean",
         "quam.", "In", "scelerisque", "sem", "at", "dolor.", "Maecenas", "mattis.",
         "Sed", "convallis", "tristique", "sem.", "Proin", "ut", "ligula",
         "vel", "nunc", "egestas", "porttitor.", "Morbi", "lectus", "risus,",
         "iaculis", "vel,", "suscipit", "quis,", "luctus", "non,", "massa.",
         "Fusce", "ac", "turpis", "quis", "ligula", "lacinia", "aliquet.", "Mauris",
         "ipsum.", "Nulla", "metus", "metus,", "ullamcorper", "vel,", "tincidunt",
         "sed,", "euismod", "in,", "nibh.", "Quisque", "volutpat", "condimentum",
         "velit.", "Class", "aptent", "taciti", "sociosqu", "ad", "litora", "torquent",
         "per", "conubia", "nostra,", "per", "inceptos", "himenaeos.",
         "Nam","nec","ante.","Sed","lacinia,","urna","non","tincidunt","mattis,","tortor","neque",
         "adipiscing","diam,","a","cursus","ipsum","ante","quis","turpis.","Nulla","facilisi.",
         "Ut","fringilla.","Suspendisse","potenti.","Nunc","feugiat","mi","a","tellus","consequat",
         "imperdiet.","Vestibulum","sapien.","Proin","quam.","Etiam","ultrices.","Suspendisse","in",
         "justo","eu","magna",
         "luctus","suscipit.","Sed","lectus.","Integer","euismod","lacus","luctus","magna.",
         "Quisque","cursus,", "metus", "vitae", "pharetra", "auctor", "sem", "massa",
         "mattis", "sem", "at","interdum", "magna", "augue", "eget", "diam.",
         "Vestibulum", "ante", "ipsum", "primis", "in", "faucibus", "orci", "luctus",
         "et", "ultrices", "posuere", "cubilia","Curae;", "Morbi", "lacinia", "molestie",
         "dui.", "Praesent", "blandit", "dolor.", "Sed", "non", "quam.", "In",
         "vel","mi", "sit", "amet", "augue", "congue", "elementum.", "Morbi", "in", "ipsum", "sit",
         "amet","pede", "facilisis", "laoreet.", "Donec", "lacus", "nunc,", "viverra", "nec,", "blandit",
         "vel,", "egestas", "et,", "augue.", "Vestibulum", "tincidunt", "malesuada", "tellus.",
         "Ut", "ultrices", "ultrices", "enim", "dignissim", "interdum.",
         "Mauris", "quam", "enim,", "molestie", "in,","rhoncus", "ut,",
         "lobortis", "a,", "est.", "Donec", "eu", "est", "vitae", "lorem","tincidunt","placerat",
         "nulla", "hendrerit", "lorem.", "Donec", "bibendum,","erat", "sit", "amet","fermentum",
         "rutrum,", "sem","quam","congue","urna,", "vitae", "mollis","nunc","diam", "ac", "arcu.",
         "Nam","nunc","tellus,","iaculis","id","elementum", "in,","consectetuer","at", "magna.",
         "Fusce","id","ante.", "Proin", "consectetuer", "velit", "in", "dolor.","dapibus", "eu,",
         "lacinia", "sit", "amet", "nibh.", "Duis", "sodales.","velit", "arcu", "tincidunt", "ligula,",
         "eu", "consectetuer", "lorem","orci","non", "arcu.", "Proin", "lacinia.","Nunc","vitae","felis",
         "quis", "magna", "tincidunt", "adipiscing.","Lorem","ipsum","dolor","sit","amet,","consectetuer","adipiscing",
         "elit.","ipsum","sit","amet","nisi","laoreet","convallis.","Sed","arcu.","Suspendisse","accumsan",
         "accumsan", "nunc.", "Donec","cursus","aliquam","nibh.","Cras","iaculis","tortor","quis","est.",
         "Aliquam","erat","volutpat.","Vestibulum","cursus,","nisl","ut","pulvinar","iaculis,","nibh","magna","faucibus",
         "risus,","eu","semper","dolor","justo","id","mauris.","Sed","imperdiet","pellentesque","nibh.","Vestibulum"
};

    /// <summary>
    /// Returns the eight-word opening phrase, then NumWords - 5 drawn words, then a final period,
    /// so the result has NumWords + 3 words. For example, NumWords = 10 gives 8 fixed words plus 5
    /// drawn ones, 13 in all. If NumWords is 5 or less, including zero or a negative value, the
    /// loop never runs and only the opening phrase and its period come back.
    /// </summary>
    public static string GetWords(int NumWords)
    {
        StringBuilder sb = new StringBuilder();

        sb.Append("Lorem ipsum dolor sit amet, consectetur adipiscing elit");

        Random rand = new Random();

        for (int i = 0; i < NumWords - 5; i++)
            sb.Append(' ' + words[rand.Next(words.Length - 1)]);

        sb.Append('.');

        return sb.ToString();
    }

    /// <summary>
    /// Builds NumSentences sentences one after another in a single StringBuilder. If NumSentences
    /// is zero or negative, the loop never runs and an empty string is returned.
    /// </summary>
    public static string GetSentences(int NumSentences, int NumWords)
    {
        StringBuilder sb = new StringBuilder();
        Random rand = new Random();

        for (int i = 0; i < NumSentences; i++)
        {
            // The first sentence already holds eight fixed words, so it gets NumWords - 5 more.
            // Each later sentence starts with one drawn word and adds NumWords - 1 more, for
            // NumWords words in total. With NumWords = 6, the first sentence has 8 + 1 = 9 words
            // and each later one has 1 + 5 = 6.
            int n = NumWords - (i != 0 ? 1 : 5);

            // A later sentence's first word has no leading space because it follows the blank
            // line, and its capital letter depends on the entry drawn.
            if (i == 0)
                sb.Append("Lorem ipsum dolor sit amet, consectetur adipiscing elit");
            else
                sb.Append(words[rand.Next(words.Length - 1)]);

            for (int j = 0; j < n; j++)
                sb.Append(' ' + words[rand.Next(words.Length - 1)]);

            // Each sentence ends with a period and two newlines, so one blank line separates the
            // sentences, and the returned text also ends with a blank line.
            sb.Append('.' + Environment.NewLine + Environment.NewLine);
        }

        return sb.ToString();
    }
}
