<?xml version="1.0" encoding="utf-8"?>
<!-- Stand-in for the phone SDK's markup compiler: writes the generated half of an x:Class. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text" encoding="utf-8"/>
  <xsl:param name="uri"/>

  <xsl:template name="last-part">
    <xsl:param name="s"/>
    <xsl:choose>
      <xsl:when test="contains($s, '.')">
        <xsl:call-template name="last-part"><xsl:with-param name="s" select="substring-after($s, '.')"/></xsl:call-template>
      </xsl:when>
      <xsl:otherwise><xsl:value-of select="$s"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <xsl:template name="type">
    <xsl:variable name="ns" select="namespace-uri()"/>
    <xsl:if test="starts-with($ns, 'clr-namespace:')">
      <xsl:value-of select="concat('global::', substring-before(concat(substring-after($ns, 'clr-namespace:'), ';'), ';'), '.')"/>
    </xsl:if>
    <xsl:value-of select="local-name()"/>
  </xsl:template>

  <xsl:template match="/*">
    <xsl:variable name="name">
      <xsl:call-template name="last-part"><xsl:with-param name="s" select="@x:Class"/></xsl:call-template>
    </xsl:variable>
    <xsl:text>// Generated from the XAML by stubs/Phone/Xaml.xslt, as the phone SDK's markup compiler does.&#10;</xsl:text>
    <xsl:text>using System.Windows;&#10;using System.Windows.Controls;&#10;&#10;</xsl:text>
    <xsl:value-of select="concat('namespace ', substring(@x:Class, 1, string-length(@x:Class) - string-length($name) - 1), '&#10;{&#10;')"/>
    <xsl:value-of select="concat('    public partial class ', $name, '&#10;    {&#10;')"/>
    <xsl:for-each select="//*[@x:Name]">
      <xsl:text>        internal </xsl:text><xsl:call-template name="type"/>
      <xsl:value-of select="concat(' ', @x:Name, ';&#10;')"/>
    </xsl:for-each>
    <xsl:text>        private bool _contentLoaded;&#10;&#10;</xsl:text>
    <xsl:text>        public void InitializeComponent()&#10;        {&#10;</xsl:text>
    <xsl:text>            if (_contentLoaded) return;&#10;            _contentLoaded = true;&#10;</xsl:text>
    <xsl:value-of select="concat('            Application.LoadComponent(this, new System.Uri(&quot;', $uri, '&quot;, System.UriKind.Relative));&#10;')"/>
    <xsl:for-each select="//*[@x:Name]">
      <xsl:value-of select="concat('            this.', @x:Name, ' = (')"/><xsl:call-template name="type"/>
      <xsl:value-of select="concat(')this.FindName(&quot;', @x:Name, '&quot;);&#10;')"/>
    </xsl:for-each>
    <xsl:text>        }&#10;    }&#10;}&#10;</xsl:text>
  </xsl:template>
</xsl:stylesheet>
