/*
 * Holds one Fecha_Curso row: its key, owning course and date.
 */
using System;

public class CFecha_Curso
{
    public int m_nPK_Fecha_Curso=-1;
    public int m_nFK_Curso=-1;
    public DateTime m_dFecha = new DateTime();
}
