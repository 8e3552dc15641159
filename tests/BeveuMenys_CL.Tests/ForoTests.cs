/*
 * Checks forum comments against the database. One test takes a comment through add, get, save,
 * list and remove, then checks that a comment without text is refused and that dates written under
 * a day-first culture read back as today. The other checks which comments getAll_ComentariosForo
 * returns for each filter, and in what order.
 */
namespace BeveuMenys_CL.Tests;

// Forum comments.
public class ForoTests : DbTest
{
    [Fact]
    public void ComentarioForo_AddGetSaveListAndRemove()
    {
        Exec("INSERT INTO Profesional (Nombre, Apellido_1, Activo) VALUES ('Anna', 'Puig', 1)");
        CInterface iface = new CInterface();
        int nTema = iface.add_Tema("Fòrum", 0);
        // A last argument of 0 makes a top-level comment; the other test passes a comment key
        // there to add a reply.
        int nComentario = iface.add_ComentarioForo("Dubte", "Com s'inscriu?", 1, nTema, 0);
        Assert.True(nComentario > 0);

        CComentarioForo comentario = iface.get_ComentarioForo(nComentario);
        // The straight apostrophe is expected back as an acute accent.
        Assert.Equal("Com s´inscriu?", comentario.m_sComentario);
        Assert.Equal("Anna", comentario.m_CProfesional.m_sNombre);
        Assert.Equal("Fòrum", comentario.m_CTema.m_sNombreTema);
        Assert.True(comentario.m_bActivo);
        Assert.Equal(DateTime.Now.Date, comentario.m_dtFechaComentario.Date);

        comentario.m_nNumComentarios = 4;
        comentario.m_dtFechaUltimoComentario = new DateTime(2030, 6, 1, 12, 0, 0);
        comentario.m_bActivo = false;
        Assert.True(comentario.save());
        comentario = iface.get_ComentarioForo(nComentario);
        Assert.Equal(4, comentario.m_nNumComentarios);
        Assert.Equal(new DateTime(2030, 6, 1, 12, 0, 0), comentario.m_dtFechaUltimoComentario);
        Assert.False(comentario.m_bActivo);
        // -1 in every filter lists all comments, the now inactive one included.
        Assert.Single(iface.getAll_ComentariosForo(-1, -1, -1));

        Assert.True(iface.remove_ComentarioForo(nComentario));
        Assert.Null(iface.get_ComentarioForo(nComentario));
        // An empty result comes back as null, not as an empty list.
        Assert.Null(iface.getAll_ComentariosForo(-1, -1, -1));

        // a comment without text isn't added, and its connection is closed
        Assert.Equal(-1, iface.add_ComentarioForo("Buit", null, 1, nTema, 0));
        Assert.False(LeftOpen(iface));
        // the dates of a comment posted in a day-first culture
        InDayFirstCulture(() => nComentario = iface.add_ComentarioForo("Dubte", "Quan?", 1, nTema, 0));
        AssertToday("SELECT FechaComentario FROM ComentarioForo WHERE PK_ComentarioForo=" + nComentario);
        AssertToday("SELECT FechaUltimoComentario FROM ComentarioForo WHERE PK_ComentarioForo=" + nComentario);
    }

    [Fact]
    public void GetAllComentariosForo_ByProfessionalParentAndTopic()
    {
        Exec("INSERT INTO Profesional (Nombre) VALUES ('Anna'); INSERT INTO Profesional (Nombre) VALUES ('Pere')");
        CInterface iface = new CInterface();
        int nTema1 = iface.add_Tema("U", 0);
        int nTema2 = iface.add_Tema("D", 0);
        int nFil = iface.add_ComentarioForo("Fil", "Pregunta", 1, nTema1, 0);
        int nResposta = iface.add_ComentarioForo("", "Resposta", 2, nTema1, nFil);
        int nAltre = iface.add_ComentarioForo("Altre", "Comentari", 2, nTema2, 0);
        // Dates each comment by its key, so keys 1, 2 and 3 get days 01, 02 and 03; the lists
        // below expect the newest first.
        Exec("UPDATE ComentarioForo SET FechaComentario='2026-01-0' || PK_ComentarioForo || ' 10:00:00'");

        Func<System.Collections.ArrayList, List<int>> ids = list => Ids<CComentarioForo>(list, c => c.m_nPK_ComentarioForo);
        Assert.Equal(new List<int> { nAltre, nResposta, nFil }, ids(iface.getAll_ComentariosForo(-1, -1, -1)));
        Assert.Equal(new List<int> { nAltre, nResposta }, ids(iface.getAll_ComentariosForo(2, -1, -1)));
        Assert.Equal(new List<int> { nResposta }, ids(iface.getAll_ComentariosForo(-1, nFil, -1)));
        // Parent 0 keeps only top-level comments, leaving out the reply.
        Assert.Equal(new List<int> { nAltre, nFil }, ids(iface.getAll_ComentariosForo(-1, 0, -1)));
        Assert.Equal(new List<int> { nResposta, nFil }, ids(iface.getAll_ComentariosForo(-1, -1, nTema1)));
        // Professional 1 has no comment in the second topic, so the result is null.
        Assert.Null(iface.getAll_ComentariosForo(1, -1, nTema2));
    }
}
